// Stand-in for the engine's Android Java bridge (a device): each call prints one line; an object
// result is a new bridge object; java.io.File's exists answers from the real file.
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;
        readonly object[] args;

        public AndroidJavaObject(string className, params object[] args) : this(className, args, true) { }

        internal AndroidJavaObject(string className, object[] args, bool announce)
        {
            this.className = className;
            this.args = args;
            if (announce) Host.Print("android: new " + className + "(" + string.Join(", ", args) + ")");
        }

        public void Call(string methodName, params object[] args) => Trace(methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            Trace(methodName, args);
            if (className == "java.io.File" && methodName == "exists") return (T)(object)File.Exists((string)this.args[0]);
            return Result<T>(methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Trace(methodName, args);
            return Result<T>(methodName);
        }

        public T GetStatic<T>(string fieldName) => typeof(T) == typeof(string) ? (T)(object)fieldName : Result<T>(fieldName);

        void Trace(string methodName, object[] args) => Host.Print("android: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");

        /// <summary>
        /// Any call or field typed other than AndroidJavaObject gives default (0, false or null),
        /// and GetStatic&lt;string&gt; gives the field's own name, unlike Unity, which returns the
        /// Java value.
        /// </summary>
        T Result<T>(string member) =>
            typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className.Split('.').Last() + "." + member, new object[0], false) : default;

        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, new object[0], false) { }
    }
}

// Replacement for UniRx (not served by any registry here): only what src/ calls, handing the Rx work to System.Reactive.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx.Triggers;
using RxObservable = System.Reactive.Linq.Observable;
using RxDisposable = System.Reactive.Disposables.Disposable;
using RxCompositeDisposable = System.Reactive.Disposables.CompositeDisposable;
using RxImmediateScheduler = System.Reactive.Concurrency.ImmediateScheduler;
using RxHistoricalScheduler = System.Reactive.Concurrency.HistoricalScheduler;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    // The value lives in a plain field (so the type stays serializable); the BehaviorSubject is made on
    // the first subscription and hands the current value to each new subscriber.
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        private T value;
        [NonSerialized]
        private System.Reactive.Subjects.BehaviorSubject<T> subject;

        public ReactiveProperty() : this(default(T))
        {
        }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    return;
                }
                this.value = value;
                if (subject != null)
                {
                    subject.OnNext(value);
                }
            }
        }

        /// <summary>
        /// Subscribers never get OnCompleted here, since this class has no Dispose, unlike UniRx's
        /// ReactiveProperty, which is disposable and completes its subscribers when disposed.
        /// </summary>
        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (subject == null)
            {
                subject = new System.Reactive.Subjects.BehaviorSubject<T>(value);
            }
            return subject.Subscribe(observer);
        }
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty()
        {
        }

        public BoolReactiveProperty(bool initialValue) : base(initialValue)
        {
        }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty()
        {
        }

        public IntReactiveProperty(int initialValue) : base(initialValue)
        {
        }
    }

    public interface ISubject<T> : IObserver<T>, IObservable<T>
    {
    }

    public class Subject<T> : ISubject<T>
    {
        private readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();

        public void OnNext(T value)
        {
            inner.OnNext(value);
        }

        public void OnError(Exception error)
        {
            inner.OnError(error);
        }

        public void OnCompleted()
        {
            inner.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return inner.Subscribe(observer);
        }
    }

    public class CompositeDisposable : IDisposable
    {
        private readonly RxCompositeDisposable inner = new RxCompositeDisposable();

        public void Add(IDisposable item)
        {
            inner.Add(item);
        }

        // Disposes everything held and empties the container, which stays usable.
        public void Clear()
        {
            inner.Clear();
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }

    // Runs all timed work on the main thread in game time: its Update advances a HistoricalScheduler
    // to Time.time and counts frames; a coroutine signals the end of each frame.
    internal sealed class MainThreadDispatcher : MonoBehaviour
    {
        private static readonly DateTimeOffset Origin = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        private static MainThreadDispatcher instance;

        private RxHistoricalScheduler scheduler;
        private long frame;
        private readonly List<FrameWait> frameWaits = new List<FrameWait>();
        private readonly System.Reactive.Subjects.Subject<Unit> endOfFrame = new System.Reactive.Subjects.Subject<Unit>();

        private sealed class FrameWait
        {
            public long DueFrame;
            public Action Action;
        }

        public static MainThreadDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("MainThreadDispatcher");
                    var dispatcher = go.AddComponent<MainThreadDispatcher>();
                    dispatcher.scheduler = new RxHistoricalScheduler(ClockAt(Time.time));
                    dispatcher.StartCoroutine(dispatcher.EndOfFrameLoop());
                    instance = dispatcher;
                }
                return instance;
            }
        }

        public RxHistoricalScheduler Scheduler
        {
            get { return scheduler; }
        }

        public IObservable<Unit> EndOfFrame
        {
            get { return endOfFrame; }
        }

        private static DateTimeOffset ClockAt(float time)
        {
            return Origin + TimeSpan.FromSeconds(time);
        }

        public IDisposable AfterFrames(int frames, Action action)
        {
            var wait = new FrameWait { DueFrame = frame + frames, Action = action };
            frameWaits.Add(wait);
            return RxDisposable.Create(() => frameWaits.Remove(wait));
        }

        private void Update()
        {
            frame++;
            var target = ClockAt(Time.time);
            if (scheduler != null && target > scheduler.Clock)
            {
                try
                {
                    scheduler.AdvanceTo(target);
                }
                catch
                {
                    // A throwing subscriber would leave the scheduler marked as running; stop it so
                    // the next frame can advance again.
                    scheduler.Stop();
                    throw;
                }
            }
            foreach (var wait in frameWaits.ToArray())
            {
                if (wait.DueFrame <= frame && frameWaits.Remove(wait))
                {
                    wait.Action();
                }
            }
        }

        private IEnumerator EndOfFrameLoop()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();
                try
                {
                    endOfFrame.OnNext(Unit.Default);
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }
            }
        }
    }

    public static class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return RxObservable.Defer(() => RxObservable.Timer(dueTime, MainThreadDispatcher.Instance.Scheduler));
        }

        public static IObservable<long> Interval(TimeSpan period)
        {
            return RxObservable.Defer(() => RxObservable.Interval(period, MainThreadDispatcher.Instance.Scheduler));
        }

        public static IObservable<long> TimerFrame(int frames)
        {
            return RxObservable.Create<long>(observer => MainThreadDispatcher.Instance.AfterFrames(frames, () =>
            {
                observer.OnNext(0L);
                observer.OnCompleted();
            }));
        }

        public static IObservable<long> EveryEndOfFrame()
        {
            return RxObservable.Create<long>(observer =>
            {
                long count = 0;
                return System.ObservableExtensions.Subscribe(MainThreadDispatcher.Instance.EndOfFrame,
                    _ => observer.OnNext(count++));
            });
        }

        public static IObservable<T> Return<T>(T value)
        {
            return RxObservable.Return(value, RxImmediateScheduler.Instance);
        }

        public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
        {
            return RxObservable.Skip(source, count);
        }

        // The action runs before the source is subscribed.
        public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action onSubscribe)
        {
            return RxObservable.Defer(() =>
            {
                onSubscribe();
                return source;
            });
        }

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
        {
            return RxObservable.Select(source, selector);
        }

        public static IObservable<T> Take<T>(this IObservable<T> source, int count)
        {
            return RxObservable.Take(source, count);
        }

        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return RxObservable.TakeWhile(source, predicate);
        }

        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value)
        {
            return RxObservable.StartWith(source, RxImmediateScheduler.Instance, value);
        }

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return RxObservable.Defer(() => RxObservable.Delay(source, dueTime, MainThreadDispatcher.Instance.Scheduler));
        }

        public static IObservable<TResult> SelectMany<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector)
        {
            return RxObservable.SelectMany(source, selector);
        }

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
        {
            return RxObservable.Do(source, onNext);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return System.ObservableExtensions.Subscribe(source, onNext);
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        // Disposed when the component's GameObject is destroyed (OnDestroy of a trigger on it).
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }
            ObservableTriggerExtensions.GetOrAddTrigger<ObservableDestroyTrigger>(component).Add(disposable);
            return disposable;
        }
    }

    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return RxObservable.Create<Unit>(observer =>
            {
                UnityAction handler = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(handler);
                return RxDisposable.Create(() => button.onClick.RemoveListener(handler));
            });
        }
    }
}

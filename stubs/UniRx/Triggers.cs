// Replacement for UniRx.Triggers (part of UniRx, not served by any registry here): only what src/ calls, on System.Reactive subjects.
using System;
using UnityEngine;
using UniRx;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
    /// <summary>
    /// Subscribers are never completed here when the GameObject is destroyed, unlike UniRx's
    /// ObservableEnableTrigger, which sends OnCompleted on both streams from OnDestroy.
    /// </summary>
    public class ObservableEnableTrigger : MonoBehaviour
    {
        private readonly System.Reactive.Subjects.Subject<Unit> onEnable = new System.Reactive.Subjects.Subject<Unit>();
        private readonly System.Reactive.Subjects.Subject<Unit> onDisable = new System.Reactive.Subjects.Subject<Unit>();

        private void OnEnable()
        {
            onEnable.OnNext(Unit.Default);
        }

        private void OnDisable()
        {
            onDisable.OnNext(Unit.Default);
        }

        public IObservable<Unit> OnEnableAsObservable()
        {
            return onEnable;
        }

        public IObservable<Unit> OnDisableAsObservable()
        {
            return onDisable;
        }
    }

    // Holds what AddTo(component) was given and disposes it when its GameObject is destroyed.
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        private readonly UniRx.CompositeDisposable disposables = new UniRx.CompositeDisposable();

        public void Add(IDisposable disposable)
        {
            disposables.Add(disposable);
        }

        private void OnDestroy()
        {
            disposables.Dispose();
        }
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<Unit> OnEnableAsObservable(this Component component)
        {
            if (component == null)
            {
                return RxObservable.Empty<Unit>();
            }
            return GetOrAddTrigger<ObservableEnableTrigger>(component).OnEnableAsObservable();
        }

        public static IObservable<Unit> OnDisableAsObservable(this Component component)
        {
            if (component == null)
            {
                return RxObservable.Empty<Unit>();
            }
            return GetOrAddTrigger<ObservableEnableTrigger>(component).OnDisableAsObservable();
        }

        internal static T GetOrAddTrigger<T>(Component component) where T : MonoBehaviour
        {
            var go = component.gameObject;
            var trigger = go.GetComponent<T>();
            if (trigger == null)
            {
                trigger = go.AddComponent<T>();
            }
            return trigger;
        }
    }
}

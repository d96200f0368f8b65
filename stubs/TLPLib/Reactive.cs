// Working replacement for the maker's utility library (TLPLib), written from the game's calls: reactive values and subscriptions.
using System;
using System.Collections.Generic;

namespace com.beltelor.TLPLib.Reactive {
  public interface ISubscription {
    void unsubscribe();
  }

  public class Subscription : ISubscription {
    Action onUnsubscribe;

    Subscription(Action onUnsubscribe) { this.onUnsubscribe = onUnsubscribe; }

    public static ISubscription a(Action onUnsubscribe) { return new Subscription(onUnsubscribe); }

    public void unsubscribe() {
      var f = onUnsubscribe;
      onUnsubscribe = null;
      if (f != null) f();
    }
  }

  public interface IRxObservable<A> {
    ISubscription subscribe(Act<A> onEvent);
  }

  // A value that can be watched: subscribe gives the current value at once, then each change.
  public interface IRxVal<A> : IRxObservable<A> {
    A value { get; }
    IRxVal<B> map<B>(Fn<A, B> f);
    IRxObservable<B> flatMap<B>(Fn<A, IEnumerable<B>> f);
  }

  public interface IRxRef<A> : IRxVal<A> {
    new A value { get; set; }
  }

  public static class RxRef {
    public static IRxRef<A> a<A>(A value) { return new RxRefImpl<A>(value); }
  }

  // An event stream: subscribers get each pushed value, none on subscribe.
  public class Subject<A> : IRxObservable<A> {
    readonly List<Act<A>> observers = new List<Act<A>>();

    public ISubscription subscribe(Act<A> onEvent) {
      observers.Add(onEvent);
      return Subscription.a(() => observers.Remove(onEvent));
    }

    public void push(A a) {
      foreach (var o in observers.ToArray()) o(a);
    }
  }

  abstract class RxValBase<A> : IRxVal<A> {
    public abstract A value { get; }
    public abstract ISubscription subscribe(Act<A> onChange);

    public IRxVal<B> map<B>(Fn<A, B> f) { return new MappedRxVal<A, B>(this, f); }

    public IRxObservable<B> flatMap<B>(Fn<A, IEnumerable<B>> f) { return new FlatMapped<A, B>(this, f); }
  }

  class RxRefImpl<A> : RxValBase<A>, IRxRef<A> {
    A current;
    readonly Subject<A> changes = new Subject<A>();

    public RxRefImpl(A value) { current = value; }

    public override A value {
      get { return current; }
    }

    A IRxRef<A>.value {
      get { return current; }
      set {
        if (EqualityComparer<A>.Default.Equals(current, value)) return;
        current = value;
        changes.push(value);
      }
    }

    public override ISubscription subscribe(Act<A> onChange) {
      var sub = changes.subscribe(onChange);
      onChange(current);
      return sub;
    }
  }

  class MappedRxVal<A, B> : RxValBase<B> {
    readonly IRxVal<A> source;
    readonly Fn<A, B> f;

    public MappedRxVal(IRxVal<A> source, Fn<A, B> f) { this.source = source; this.f = f; }

    public override B value { get { return f(source.value); } }

    public override ISubscription subscribe(Act<B> onChange) {
      var first = true;
      var last = default(B);
      return source.subscribe(a => {
        var b = f(a);
        if (!first && EqualityComparer<B>.Default.Equals(last, b)) return;
        first = false;
        last = b;
        onChange(b);
      });
    }
  }

  class FlatMapped<A, B> : IRxObservable<B> {
    readonly IRxObservable<A> source;
    readonly Fn<A, IEnumerable<B>> f;

    public FlatMapped(IRxObservable<A> source, Fn<A, IEnumerable<B>> f) { this.source = source; this.f = f; }

    public ISubscription subscribe(Act<B> onEvent) {
      return source.subscribe(a => { foreach (var b in f(a)) onEvent(b); });
    }
  }
}

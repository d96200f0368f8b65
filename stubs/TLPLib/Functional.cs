// Working replacement for the maker's utility library (TLPLib), written from the game's calls: Fn/Act, Option, F, Unit, Try, Tpl, Lazy members.
using System;
using System.Collections.Generic;

// Global: the game names Fn and Act in files that import no TLPLib namespace (MenuAssets, LevelWon, ClippingOptimizer).
public delegate R Fn<R>();
public delegate R Fn<A, R>(A a);
public delegate void Act<A>(A a);

namespace com.beltelor.TLPLib.Functional {
  public struct Unit {
    public override string ToString() { return "()"; }
  }

  public struct Option<A> : IEquatable<Option<A>> {
    readonly A value;
    public readonly bool isDefined;

    public Option(A value) { this.value = value; isDefined = true; }

    public bool isEmpty { get { return !isDefined; } }
    public A get { get { if (!isDefined) throw new InvalidOperationException("None.get"); return value; } }

    public A getOrElse(A other) { return isDefined ? value : other; }
    public A getOrElse(Fn<A> other) { return isDefined ? value : other(); }
    public A getOrThrow(Fn<Exception> ex) { if (!isDefined) throw ex(); return value; }
    public A orNull() { return isDefined ? value : default(A); }
    public Option<B> map<B>(Fn<A, B> f) { return isDefined ? new Option<B>(f(value)) : new Option<B>(); }
    public Option<B> flatMap<B>(Fn<A, Option<B>> f) { return isDefined ? f(value) : new Option<B>(); }
    public Option<A> filter(Fn<A, bool> f) { return isDefined && f(value) ? this : new Option<A>(); }
    public B fold<B>(Fn<B> ifEmpty, Fn<A, B> ifDefined) { return isDefined ? ifDefined(value) : ifEmpty(); }
    public void voidFold(Action ifEmpty, Act<A> ifDefined) { if (isDefined) ifDefined(value); else ifEmpty(); }
    public void each(Act<A> f) { if (isDefined) f(value); }
    public IEnumerable<A> asEnum() { if (isDefined) yield return value; }

    public bool Equals(Option<A> o) {
      return isDefined == o.isDefined && (!isDefined || EqualityComparer<A>.Default.Equals(value, o.value));
    }
    public override bool Equals(object o) { return o is Option<A> && Equals((Option<A>) o); }
    public override int GetHashCode() { return isDefined ? EqualityComparer<A>.Default.GetHashCode(value) : 0; }
    public override string ToString() { return isDefined ? "Some(" + value + ")" : "None"; }
  }

  public class Try<A> {
    public readonly Option<A> value;
    public readonly Option<Exception> exception;

    public Try(A value) { this.value = new Option<A>(value); }
    public Try(Exception exception) { this.exception = new Option<Exception>(exception); }

    public override string ToString() { return value.isDefined ? "Success(" + value.get + ")" : "Error(" + exception.get + ")"; }
  }

  public struct Tpl<P1, P2> {
    public readonly P1 _1;
    /// <summary>
    /// The second argument is dropped and there is no _2, unlike the library's Tpl, which keeps
    /// both parts; a pair built here holds only its first part.
    /// </summary>
    public Tpl(P1 p1, P2 p2) { _1 = p1; }
  }

  public static class F {
    public static Option<A> some<A>(A a) { return new Option<A>(a); }
    public static Option<A> none<A>() { return new Option<A>(); }
    public static Option<A> opt<A>(A a) { return a == null ? new Option<A>() : new Option<A>(a); }
    public static List<A> list<A>(params A[] items) { return new List<A>(items); }

    public static List<A> listFill<A>(int count, Fn<int, A> f) {
      var list = new List<A>(count);
      for (var i = 0; i < count; i++) list.Add(f(i));
      return list;
    }

    public static A[] arrayFill<A>(int count, Fn<int, A> f) {
      var arr = new A[count];
      for (var i = 0; i < count; i++) arr[i] = f(i);
      return arr;
    }

    // Unity's old runtime had no System.Lazy; here the library hands on to it.
    public static Lazy<A> lazy<A>(Fn<A> f) { return new Lazy<A>(() => f()); }
    public static Unit unit { get { return new Unit(); } }
    public static A throws<A>(Exception ex) { throw ex; }
  }

  public static class LazyExts {
    extension<A>(Lazy<A> lazy) {
      public A get => lazy.Value;
      public bool initialized => lazy.IsValueCreated;
      public A getM() => lazy.Value;
    }
  }
}

namespace com.beltelor.TLPLib.Functional.Matching {
  public static class Match {
    public static Matcher<A> match<A>(A value) { return new Matcher<A>(value); }
  }

  public struct Matcher<A> {
    readonly A value;
    public Matcher(A value) { this.value = value; }
    public Matcher<A, R> returning<R>() { return new Matcher<A, R>(value, new Option<R>()); }
  }

  public struct Matcher<A, R> {
    readonly A value;
    readonly Option<R> result;

    public Matcher(A value, Option<R> result) { this.value = value; this.result = result; }

    public Matcher<A, R> when<T>(Fn<T, R> f) {
      return !result.isDefined && value is T ? new Matcher<A, R>(value, new Option<R>(f((T) (object) value))) : this;
    }

    public R get() {
      if (!result.isDefined) throw new InvalidOperationException("No case matched " + value);
      return result.get;
    }
    public R getOrElse(Fn<R> f) { return result.getOrElse(f); }
  }
}

// Working replacement for Unity Test Tools' assertions: an action reads a value by property path on a GameObject and compares it.
using System;
using UnityEngine;

namespace UnityTest {
  /// <summary>
  /// Compare reads the value at thisPropertyPath from go, keeps it in objVal for the failure
  /// message and passes it to the subclass's Compare; ComparerBaseGeneric also reads
  /// otherPropertyPath from other and casts both values to T.
  /// </summary>
  public abstract class ActionBase {
    public GameObject go;
    // Starts at a component type name (or a GameObject member), then fields or properties: "BoxCollider.bounds".
    public string thisPropertyPath;
    protected object objVal;

    protected virtual bool UseCache { get { return false; } }

    public virtual Type[] GetAccepatbleTypesForA() { return null; }

    public virtual Type GetParameterType() { return typeof(object); }

    protected abstract bool Compare(object objVal);

    public bool Compare() {
      objVal = read(go, thisPropertyPath);
      return Compare(objVal);
    }

    public virtual string GetFailureMessage() {
      return GetType().Name + " assertion failed: (" + go + ")." + thisPropertyPath + " is " + objVal;
    }

    public virtual void Fail(AssertionComponent assertion) {
      Debug.LogException(new Exception(GetFailureMessage()));
    }

    protected static object read(GameObject go, string path) {
      object value = go;
      foreach (var name in path.Split('.')) {
        var component = value is GameObject ? componentNamed((GameObject) value, name) : null;
        if (component != null) { value = component; continue; }
        var type = value.GetType();
        var property = type.GetProperty(name);
        value = property != null ? property.GetValue(value) : type.GetField(name).GetValue(value);
      }
      return value;
    }

    static Component componentNamed(GameObject go, string name) {
      foreach (var component in go.GetComponents<Component>())
        for (var type = component.GetType(); type != null; type = type.BaseType)
          if (type.Name == name) return component;
      return null;
    }
  }

  // Compares the action's value with another GameObject's value by property path.
  public abstract class ComparerBaseGeneric<T> : ActionBase {
    public GameObject other;
    public string otherPropertyPath;
    object otherVal;

    protected abstract bool Compare(T a, T b);

    protected override bool Compare(object a) {
      otherVal = read(other, otherPropertyPath);
      return Compare((T) a, (T) otherVal);
    }

    public override string GetFailureMessage() {
      return base.GetFailureMessage() + ", compared with (" + other + ")." + otherPropertyPath + " = " + otherVal;
    }
  }

  public class AssertionComponent : MonoBehaviour {
    public ActionBase Action;
    public int checksPerformed;
    public bool hasFailed;
  }
}

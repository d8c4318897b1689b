using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Utlity class thats purpose is to Broadcast and Send messages to all attached components and children components.
/// </summary>
public class bbMessageUtility {
    /// <summary>
    /// Private constructor keeps this static-only class from being instantiated.
    /// </summary>
    private bbMessageUtility() { }

    /// <summary>
    /// Invokes method "message" on all componets and children components attached to the supplied gameObject passing in the supplied parameters.
    /// </summary>
    public static void Broadcast(GameObject gameObject, string message, params object[] parameters) {
        // GetComponentsInChildren includes the object's own components and those of its children.
        var components = gameObject.GetComponentsInChildren<Component>();
        MethodInfo method;
        foreach (var component in components) {
            var c1 = component;
            Debug.Log(c1);
            // The lookup takes a method by name only; overloads with the same name make GetMethod
            // throw an ambiguity error.
            method = component.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method != null)
            {
                // Iterator methods on MonoBehaviours are started as coroutines, not invoked.
                if (method.ReturnType == typeof(IEnumerator) && typeof(MonoBehaviour).IsAssignableFrom(component.GetType()))
                {
                    if (!Application.isPlaying)
                    {
                        Debug.LogWarning("Can't Start Coroutines while not !isPlaying", gameObject);
                        // Only this component is skipped; later components still receive it.
                        continue;
                    }
                    var behaviour = (MonoBehaviour)component;
                    // StartCoroutine by name takes no parameters, so with parameters the iterator
                    // is made by the call itself and then started.
                    if (parameters == null) behaviour.StartCoroutine(message);
                    else behaviour.StartCoroutine((IEnumerator)method.Invoke(component, parameters));
                }
                else
                {
                    // Parameters must match the method's signature exactly or Invoke throws.
                    method.Invoke(component, parameters);
                }
            }
        }
    }

    /// <summary>
    /// Invokes method "message" on all componets and children components attached to the supplied gameObject.
    /// </summary>
    public static void Broadcast(GameObject gameObject, string message) {
        // Passing null for params gives a null array, which fits only parameterless methods.
        Broadcast(gameObject, message, null);
    }


    /// <summary>
    /// Invokes method "message" on all componets attached to the supplied gameObject passing in the supplied parameters.
    /// </summary>
    public static void Send(GameObject gameObject, string message, params object[] parameters) {
        // GetComponents covers only this object, not its children.
        var components = gameObject.GetComponents<Component>();
        MethodInfo method;
        foreach (var argComponent in components) {
            method = argComponent.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method != null)
            {
                if (method.ReturnType == typeof(IEnumerator) && typeof(MonoBehaviour).IsAssignableFrom(argComponent.GetType()))
                {
                    if (!Application.isPlaying)
                    {
                        Debug.LogWarning("Can't Start Coroutines while not !isPlaying", gameObject);
                        continue;
                    }
                    var behaviour = (MonoBehaviour)argComponent;
                    if (parameters == null) behaviour.StartCoroutine(message);
                    else behaviour.StartCoroutine((IEnumerator)method.Invoke(argComponent, parameters));
                }
                else
                {
                    method.Invoke(argComponent, parameters);
                }
            }
        }
    }

    /// <summary>
    /// Invokes method "message" on all componets attached to the supplied gameObject.
    /// </summary>
    public static void Send(GameObject gameObject, string message) {
        Send(gameObject, message, null);
    }
}

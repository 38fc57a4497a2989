/*
 * Non-generic serializable UnityEvent subclasses for bool, Color, float, int and string, so fields
 * of these event types can be serialized and shown in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UnityEventBool : UnityEvent<bool> { }

[System.Serializable]
public class UnityEventColor : UnityEvent<Color> { }

[System.Serializable]
public class UnityEventFloat : UnityEvent<float> { }

[System.Serializable]
public class UnityEventInt : UnityEvent<int> { }

[System.Serializable]
public class UnityEventString : UnityEvent<string> { }

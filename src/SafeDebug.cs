/*
 * Wraps Unity's Debug logging and pause with Conditional("UNITY_EDITOR"). Calls to these methods,
 * arguments included, are compiled away in builds where UNITY_EDITOR is not defined.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class SafeDebug
{
	[Conditional("UNITY_EDITOR")]
	public static void Log(object message){ Debug.Log(message); }
	[Conditional("UNITY_EDITOR")]
	public static void Log(object message, Object context){ Debug.Log(message, context); }

	[ConditionalAttribute("UNITY_EDITOR")]
	public static void LogError(object message){ Debug.LogError(message); }
	[ConditionalAttribute("UNITY_EDITOR")]
	public static void LogError(object message, Object context){ Debug.LogError(message, context); }

	[ConditionalAttribute("UNITY_EDITOR")]
	public static void Break(){ Debug.Break(); }
}

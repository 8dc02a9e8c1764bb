using UnityEngine;

/// <summary>
/// Thin wrappers over Unity's Debug; tagged overloads join tag and message with a tab.
/// </summary>
public static class DEBUG
{
    /// <summary>
    /// DEBUG.Log is function Log your TAG and Message
    /// </summary>
    /// <param name="TAG"></param>
    /// <param name="message"></param>
    public static void Log(string TAG, string message) 
    {
        Debug.Log(TAG + "\t" + message);	
    }

    public static void Log( string message) 
    {
        Debug.Log(message);	
    }

    /// <summary>
    /// DEBUG.LogError is function Log your TAG and Message for Error
    /// </summary>
    /// <param name="TAG"></param>
    /// <param name="message"></param>
    public static void LogError(string TAG, string message)
    {
        Debug.LogError(TAG + "\t" + message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }

    /// <summary>
    /// DEBUG.LogWarning is function Log your TAG and Message for Warning
    /// </summary>
    /// <param name="TAG"></param>
    /// <param name="message"></param>
    public static void LogWarning(string TAG, string message)
    {
        Debug.LogWarning(TAG + "\t" + message);
    }

    public static void LogWarning(string message)
    {
        Debug.LogWarning(message);
    }
}

/*
 * Thin wrappers over Unity's Debug: strings go to Debug.Log, and exceptions go to Debug.LogError
 * as their ToString text, with an optional context object.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PG.Logger
{
    public static class Log
    {
        public static void Write(string message) => Debug.Log(message);

        public static void Write(Exception exception) => Debug.LogError(exception.ToString());

        public static void Write(Exception exception, Object context) => Debug.LogError(exception.ToString(), context);
    }
}

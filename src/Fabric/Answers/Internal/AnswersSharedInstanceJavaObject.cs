/*
 * Fetches the shared Java Answers object on construction and forwards each Log call to the named
 * Java method, passing the event's wrapped Java object.
 */
using UnityEngine;

namespace Fabric.Answers.Internal
{
    // Wrapper class around com.crashlytics.android.answers.Answers
    class AnswersSharedInstanceJavaObject
    {
        private AndroidJavaObject javaObject;

        public AnswersSharedInstanceJavaObject ()
        {
            AndroidJavaClass answersUnityApiClass = new AndroidJavaClass("com.crashlytics.android.answers.Answers");
            javaObject = answersUnityApiClass.CallStatic<AndroidJavaObject> ("getInstance");
        }

        public void Log (string methodName, AnswersEventInstanceJavaObject eventInstance)
        {
            // methodName must name a method on that Java instance that accepts the event object.
            javaObject.Call (methodName, eventInstance.javaObject);
        }
    }
}

// Stands in for Fabric Answers' AnswersEventInstanceJavaObject, the wrapper around an Answers
// event's Java object. No JVM here: it only carries a stand-in AndroidJavaObject.
using UnityEngine;

namespace Fabric.Answers.Internal
{
    public class AnswersEventInstanceJavaObject
    {
        public AndroidJavaObject javaObject;
    }
}

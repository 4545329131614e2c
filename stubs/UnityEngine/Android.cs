// Stand-in for the game engine: its bridge to the device's Java side. The host plays the device
// by setting AndroidJavaClass.Device; a member that the device lacks throws, as a missing Java
// method does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string _className;

        public AndroidJavaObject(string className)
        {
            _className = className;
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return _className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// The device's answers, by "class.member": a static field's value or a static method's
        /// result.
        /// </summary>
        public static readonly Dictionary<string, object> Device = new Dictionary<string, object>();

        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return Answer<T>(fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName);
        }

        private T Answer<T>(string member)
        {
            object value;
            if (!Device.TryGetValue(_className + "." + member, out value))
            {
                throw new MissingMemberException(_className, member);
            }

            Debug.Log(_className + "." + member + ": " + value);
            return (T)value;
        }
    }
}

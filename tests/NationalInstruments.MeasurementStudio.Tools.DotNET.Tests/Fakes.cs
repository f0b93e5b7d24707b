/*
 * Test doubles without a mocking library: Fake<T> wraps a RealProxy around an interface so each
 * call is looked up by name in a dictionary. Services answers IServiceProvider requests from a
 * Type-keyed table. With is the only way to build a fake, and the constructor keeps the caller's
 * dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Tests
{
    /// <summary>
    /// An interface object whose properties answer from a table; any other call throws.
    /// </summary>
    internal class Fake<T> : RealProxy where T : class
    {
        private readonly Dictionary<string, object> _properties;

        private Fake(Dictionary<string, object> properties)
            : base(typeof(T))
        {
            _properties = properties;
        }

        public static T With(Dictionary<string, object> properties)
        {
            return (T)new Fake<T>(properties).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            // A property getter arrives as its accessor, for example get_FileName, so the prefix
            // is cut and the key is FileName; other methods, such as AddFromFile, keep their own
            // name.
            string name = call.MethodName.StartsWith("get_") ? call.MethodName.Substring(4) : call.MethodName;
            object value;
            if (!_properties.TryGetValue(name, out value))
            {
                // A name missing from the table makes the call throw NotSupportedException
                // carrying the full method name.
                return new ReturnMessage(new NotSupportedException(call.MethodName), call);
            }
            // The value goes back with no out arguments; an entry holding null makes the call
            // return null.
            return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>A service provider over a table of services.</summary>
    internal class Services : Dictionary<Type, object>, IServiceProvider
    {
        public object GetService(Type serviceType)
        {
            object service;
            // An unregistered type gives null rather than an exception.
            return TryGetValue(serviceType, out service) ? service : null;
        }
    }
}

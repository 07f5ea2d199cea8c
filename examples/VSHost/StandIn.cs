using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VSHost
{
    /// <summary>
    /// Member name to body; a body sets the out arguments in the array it is given.
    /// </summary>
    class Members : Dictionary<string, Func<object[], object>>
    {
    }

    /// <summary>
    /// An object of the given Visual Studio interfaces that runs the bodies given by member name.
    /// Any other member does nothing and returns 0 or null, as a service with nothing to say.
    /// </summary>
    class StandIn : RealProxy, IRemotingTypeInfo
    {
        readonly Type[] _types;
        readonly Members _members;

        StandIn(Type[] types, Members members) : base(types[0])
        {
            _types = types;
            _members = members;
        }

        public static T Make<T>(Members members, params Type[] moreInterfaces)
        {
            return (T)new StandIn(new[] { typeof(T) }.Concat(moreInterfaces).ToArray(), members).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            object[] args = call.Args;
            Func<object[], object> body;
            object ret = _members.TryGetValue(call.MethodName, out body) ? body(args) : null;
            Type type = ((MethodInfo)call.MethodBase).ReturnType;
            if (type == typeof(void))
                ret = null;
            else if (ret == null && type.IsValueType)
                ret = Activator.CreateInstance(type);
            return new ReturnMessage(ret, args, args.Length, call.LogicalCallContext, call);
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return _types.Any(fromType.IsAssignableFrom);
        }
    }
}

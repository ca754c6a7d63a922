// Stand-in for Visual Studio: shows a plain object of the stand-in as the EnvDTE / CommandBars
// interfaces that its [As] attribute names. Each call goes to the plain object's public member of the
// same name; stand-in objects it returns are shown the same way, and proxies passed in are unwrapped.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VisualStudio
{
	[AttributeUsage(AttributeTargets.Class)]
	public class AsAttribute : Attribute
	{
		public readonly Type[] Types;

		public AsAttribute(params Type[] types)
		{
			Types = types;
		}
	}

	public class ComProxy : RealProxy, IRemotingTypeInfo
	{
		private static Hashtable _Proxies = new Hashtable();
		private object _Target;

		private ComProxy(object target, Type type) : base(type)
		{
			_Target = target;
		}

		private static Type[] Types(object target)
		{
			AsAttribute attribute = (AsAttribute)Attribute.GetCustomAttribute(target.GetType(), typeof(AsAttribute));
			return attribute == null ? null : attribute.Types;
		}

		// A plain enumerator of stand-in objects gives them shown as their interfaces.
		private class Enumerator : IEnumerator
		{
			private IEnumerator _Items;

			public Enumerator(IEnumerator items)
			{
				_Items = items;
			}

			public object Current { get { return Wrap(_Items.Current); } }
			public bool MoveNext()
			{
				return _Items.MoveNext();
			}
			public void Reset()
			{
				_Items.Reset();
			}
		}

		public static object Wrap(object target)
		{
			if (target is IEnumerator && !(target is Enumerator))
				return new Enumerator((IEnumerator)target);
			if (target == null || RemotingServices.IsTransparentProxy(target) || Types(target) == null)
				return target;
			object proxy = _Proxies[target];
			if (proxy == null)
			{
				proxy = new ComProxy(target, Types(target)[0]).GetTransparentProxy();
				_Proxies[target] = proxy;
			}
			return proxy;
		}
		public static T Wrap<T>(object target)
		{
			return (T)Wrap(target);
		}
		public static object Unwrap(object value)
		{
			if (value != null && RemotingServices.IsTransparentProxy(value))
			{
				ComProxy proxy = RemotingServices.GetRealProxy(value) as ComProxy;
				if (proxy != null)
					return proxy._Target;
			}
			return value;
		}

		public string TypeName
		{
			get { return _Target.GetType().FullName; }
			set { }
		}
		public bool CanCastTo(Type type, object o)
		{
			if (type.IsInstanceOfType(_Target))
				return true;
			foreach (Type standsFor in Types(_Target))
				if (type.IsAssignableFrom(standsFor))
					return true;
			return false;
		}

		public override IMessage Invoke(IMessage message)
		{
			IMethodCallMessage call = (IMethodCallMessage)message;
			object[] args = (object[])call.Args.Clone();
			for (int i = 0; i < args.Length; i++)
				args[i] = args[i] is Missing ? null : Unwrap(args[i]);
			MethodInfo method = null;
			foreach (MethodInfo candidate in _Target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
				if (candidate.Name == call.MethodName && candidate.GetParameters().Length == args.Length)
					method = candidate;
			if (method == null)
				return new ReturnMessage(new NotSupportedException(string.Format("The Visual Studio stand-in has no {0}.{1}", _Target.GetType().Name, call.MethodName)), call);
			try
			{
				object result = method.Invoke(_Target, args);
				for (int i = 0; i < args.Length; i++)
					args[i] = Wrap(args[i]);
				return new ReturnMessage(Wrap(result), args, args.Length, call.LogicalCallContext, call);
			}
			catch (TargetInvocationException e)
			{
				return new ReturnMessage(e.InnerException, call);
			}
		}
	}
}

/*
 * State machine of a script over one enum. Each state runs the owner's methods named after it:
 * <State>_Init on entering, <State>_Proc on every Proc while in it and <State>_Term on leaving;
 * a method the owner lacks is skipped. Init enters a state at once. Set asks for a state: the
 * next Proc leaves the current one and enters it, so a state set from a button or from inside a
 * handler starts on the following Proc, and the last Set before it wins. Setting the state the
 * machine is in changes nothing; after Term it enters that state again. A state whose Init sets
 * another runs no Proc: the next Proc goes on to the state set.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Util
{
	public class Mode<T, S> where T : class where S : struct
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		private T owner_;
		private S state_;
		private S next_;
		private bool entered_;
		private bool change_;
		private Dictionary<string, MethodInfo> methods_ = new Dictionary<string, MethodInfo>();

		public Mode(T owner)
		{
			owner_ = owner;
		}

		public S Get()
		{
			return state_;
		}

		public void Init(Enum state)
		{
			Init((S)(object)state);
		}

		public void Init(S state)
		{
			state_ = state;
			entered_ = true;
			change_ = false;
			call("_Init");
		}

		public void Set(Enum state)
		{
			Set((S)(object)state);
		}

		public void Set(S state)
		{
			next_ = state;
			change_ = true;
		}

		public void Proc()
		{
			if (change_) {
				change_ = false;
				if (!entered_ || !EqualityComparer<S>.Default.Equals(state_, next_)) {
					Term();
					Init(next_);
				}
			}
			// A state whose Init already set the next one is left without running its Proc.
			if (entered_ && !change_) {
				call("_Proc");
			}
		}

		public void Term()
		{
			if (entered_) {
				entered_ = false;
				call("_Term");
			}
		}

		private void call(string suffix)
		{
			string name = state_.ToString() + suffix;
			MethodInfo method;
			if (!methods_.TryGetValue(name, out method)) {
				// Private handlers of a base class are found on that class.
				for (Type type = owner_.GetType(); method == null && type != null; type = type.BaseType) {
					method = type.GetMethod(name, Flags | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods_[name] = method;
			}
			if (method != null) {
				method.Invoke(owner_, null);
			}
		}
	}
}

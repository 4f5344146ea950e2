/*
 * Routes a PlayMaker state's enter, update and exit to parameterless methods on a component of the
 * owner, found by type name and required to derive from PlayMakerCustom.ActionBase. The first
 * OnEnter binds three delegates named after the state, such as Run_Enter, Run_Update and Run_Exit
 * for a state named Run. Later calls reuse them until Reset clears the cache.
 */
namespace HutongGames.PlayMaker.Actions
{
	using System;
	using UnityEngine;

	[ActionCategory("Custom")] 
	public class ActionProxy : FsmStateAction 
	{
		public delegate void ActionProc();

		public string			componentName_;
		private Component		component_;
		private ActionProc		onEnter_;
		private ActionProc		onUpdate_;
		private ActionProc		onExit_;

		public override void Reset()
		{
			component_ = null;
			onEnter_ = null;
			onUpdate_ = null;
			onExit_ = null;
		}

		public override void OnEnter()
		{
			if ( component_ == null &&
				 !string.IsNullOrEmpty( componentName_ ) )
			{
				component_ = Owner.GetComponent( componentName_ );
				if ( component_ != null &&
					 component_ is PlayMakerCustom.ActionBase )
				{
					var actionBase = component_ as PlayMakerCustom.ActionBase;
					actionBase.Fsm = Fsm;

					// Because binding failures don't throw, a missing or mismatched method leaves
					// its delegate null, and the null checks below skip that phase.
					const bool throwOnBindFailure = false;
					const bool ignoreCase = false;

					onEnter_ = (ActionProc)Delegate.CreateDelegate(typeof(ActionProc),
														actionBase, 
														State.Name + "_Enter", 
														throwOnBindFailure,
														ignoreCase);

					onUpdate_ = (ActionProc)Delegate.CreateDelegate(typeof(ActionProc),
														actionBase, 
														State.Name + "_Update", 
														throwOnBindFailure,
														ignoreCase);

					onExit_ = (ActionProc)Delegate.CreateDelegate(typeof(ActionProc),
														actionBase, 
														State.Name + "_Exit", 
														throwOnBindFailure,
														ignoreCase);
				}
			}

			if ( onEnter_ != null )
			{
				onEnter_();
			}
		}

		public override void OnUpdate()
		{
			if ( onUpdate_ != null )
			{
				onUpdate_();
			}
		}

		public override void OnExit()
		{
			if ( onExit_ != null )
			{
				onExit_();
			}
		}
	}
}

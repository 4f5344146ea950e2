/*
 * Picks one entry of stringValue at random and writes its value into stringVariable. It does this
 * once on entering the state, or anew on every update when everyFrame is set.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("DOCM Custom Action")]
    [Tooltip("Sets the value of a String Variable.")]
    public class SetRandomStringValue : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmString stringVariable;

        [RequiredField]
        public FsmString[] stringValue;

        public bool everyFrame;

        int rnd;

        public override void Reset()
        {
            stringVariable = null;
            stringValue = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            DoSetStringValue();

            if (!everyFrame)
            {
                // Without everyFrame the action finishes after the single pick, so OnUpdate never
                // runs.
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoSetStringValue();
        }

        void DoSetStringValue()
        {
            if (stringVariable == null)
            {
                return;
            }
            // A null or empty list leaves the variable unchanged.
            if (stringValue == null || stringValue.Length == 0)
            {
                return;
            }


            int stringCount = stringValue.Length;
            // The integer Range excludes its upper bound, so with 3 entries rnd is 0, 1 or 2,
            // which is always a valid index.
            rnd = Random.Range(0, stringCount);
            stringVariable.Value = stringValue[rnd].Value;
        }
    }
}

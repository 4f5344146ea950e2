/*
 * Shows the results of a receive-all one at a time. start stores the reply, and Update steps a
 * state machine that opens an ItemGetDialog for each non-empty object and then for each non-empty
 * item horse. While a dialog is open it waits in GetItem or GetHorse until that dialog's callback
 * returns it to the matching Init state. Once both lists are exhausted the object destroys itself.
 */
using _NetTask;

using UnityEngine;

public	class	SeqGetPresents : MonoBehaviour
{
		private		ReceivePresentAllRepPacket result_;

		private		enum	State
		{
				InitItem,
				GetItem,
				InitHorse,
				GetHorse,
				End,
		}
		private	State	state_;

		/// <summary>
		/// Indices into mObject and mItemHorse. Each Init frame consumes one slot, so empty slots
		/// are skipped at one per frame.
		/// </summary>
		private	int	countItems_;
		private	int	countHorses_;

		public	void	start(ReceivePresentAllRepPacket result)
		{
				result_ = result;
				state_ = State.InitItem;
		}

		void	Awake()
		{
				// 入力を受付嬢したいのでNonDrawingにはしない。
				BoxCollider collider =
						gameObject.AddComponent<BoxCollider>();
				// A collider spanning the screen size, kept on a drawing object per the note
				// above.
				collider.size = new Vector3(
						Screen.width,
						Screen.height,
						0.0f
						);
		}

		void	Update()
		{
				switch(state_)
				{
						case State.InitItem:	
								// Example: mObjectLen 3 with slot 1 empty shows slot 0 and waits,
								// then skips slot 1 on a later frame, shows slot 2, and moves on
								// to horses.
								if(countItems_ < result_.mObjectLen)
								{
										if(result_.mObject[countItems_] != null &&
										   result_.mObject[countItems_].mObjectType != 0)
										{
												ItemGetDialog.createInstance(
												     result_.mObject[countItems_],
												     OnClickItem,
												     true,
												     false,
												     -22.0f,
													 ItemGetDialog.BackType.Normal
												     );
												state_ = State.GetItem;
										}
										countItems_++;
								}
								else
								{
										state_ = State.InitHorse;
								}
								break;
						case State.GetItem:
								break;
						case State.InitHorse:
								if(countHorses_ < result_.mItemHorseLen)
								{
										if(result_.mItemHorse[countHorses_] != null &&
										   result_.mItemHorse[countHorses_].mUniqueID != 0)
								   		{
												ItemHorseDataParam paramTable = GameContext.instance.mItemHorseDataParam;
												HorseData ItemHorse_data;
												// Looks up display data by mItemHorseID; the dialog
												// gets whatever the lookup leaves in ItemHorse_data.
												paramTable.TryGetItemHorseData(result_.mItemHorse[countHorses_].mItemHorseID, out ItemHorse_data);
												ItemGetDialog.createInstance(
														ItemHorse_data,
														OnClickHorse,
														true,
														false,
														-22.0f,
														ItemGetDialog.BackType.Normal
														);
												state_ = State.GetHorse;
										}
										countHorses_++;
								}
								else
								{
										state_ = State.End;
								}
								break;
						case State.GetHorse:
								break;
						case State.End:
								Destroy(gameObject);
								break;
				}
		}

		private	void OnClickItem(
				GameObject dialog,
				int buttonNo
				)
		{
				// Non-negative buttons close the dialog and resume the item loop; a negative one
				// keeps the sequence waiting.
				if(0 <= buttonNo)
				{
						state_ = State.InitItem;
						Destroy(dialog);
				}
		}

		private	void OnClickHorse(
				GameObject dialog,
				int buttonNo
				)
		{
				// Same as OnClickItem, but resumes the horse loop.
				if(0 <= buttonNo)
				{
						state_ = State.InitHorse;
						Destroy(dialog);
				}
		}
}

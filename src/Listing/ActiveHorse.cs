/*
 * ActiveHorse walks the horses of a list that are still racing: a slot that is empty (null or unique
 * id 0) or holds a retired horse is skipped. Count is the number of such horses, and getNext gives
 * them one by one in list order, then null.
 */
using _NetTask;

namespace Listing {
	public class ActiveHorse {
		private HorseData[] horses_;
		private int next_;

		public ActiveHorse(HorseData[] horses)
		{
			horses_ = (null != horses) ? horses : new HorseData[0];
		}

		public int Count {
			get {
				int count = 0;
				foreach (HorseData horse in horses_) {
					if (isActive(horse)) {
						++count;
					}
				}
				return count;
			}
		}

		public HorseData getNext()
		{
			while (next_ < horses_.Length) {
				HorseData horse = horses_[next_++];
				if (isActive(horse)) {
					return horse;
				}
			}
			return null;
		}

		private static bool isActive(HorseData horse)
		{
			return null != horse && 0 != horse.mUniqueID && 0 == horse.mRetired;
		}
	}
}

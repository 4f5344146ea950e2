/*
 * Sorts draw offers passed to addGatchaInfo into one-time entries (user limit 1) and repeating
 * entries. initialize orders each list by category, counts steps, sets the loop flags and calls
 * update. update totals the draws recorded on every entry and picks the current offer: one-time
 * entries in order first, then repeating entries in a cycle. Call initialize after adding all
 * entries; rerun update when draw counts change.
 */
using System;

using _NetTask;
using tormerex;

public class GatchaStepUp {
	private int drawCount_;
	private GatchaInfo gatchaInfo_;
	public GatchaInfo GatchaInfo {
		get {
			// Once no draws remain, the last entry is returned with its mileage cleared instead of
			// the current offer, taken from the one-time list if it has any.
			if(isEnd()) {
				if(infoFirst_.Size > 0) {
					lastGatchaInfo_     = infoFirst_[infoFirst_.Size-1];
					lastGatchaInfo_.mMileageNum  = 0;
				}
				else if(infoLoop_.Size > 0) {
					lastGatchaInfo_     = infoLoop_[infoLoop_.Size-1];
					lastGatchaInfo_.mMileageNum  = 0;
				}
				else {
					UnityEngine.Debug.Log("error:stepupGacha");
				}
				if(lastGatchaInfo_.mGroupID == 0) {}
				return lastGatchaInfo_;
			}
			return gatchaInfo_;
		}
	}
	public int      UserDrawCount {
		get { return drawCount_;  }
	}

	private static bool isGatchaTypeSetUpFirst(GatchaInfo info) {
		return (info.mUserLimitNum == 1);
	}
	private static bool isGatchaTypeSetUpLoop(GatchaInfo info) {
		return (info.mUserLimitNum != 1);
	}

	public void	addGatchaInfo(GatchaInfo info) {
		if(isGatchaTypeSetUpFirst(info))		infoFirst_.pushBack(info);
		else if(isGatchaTypeSetUpLoop(info))	infoLoop_.pushBack(info);

		lastGatchaInfo_ = info;
	}
	public int	getNumGatchaInfos() {
		return infoFirst_.Size + infoLoop_.Size;
	}
	public bool	isLoop() {
		return hasLoop_;
	}
	public bool	hasEternalLoop() {
		return hasEternalLoop_;
	}
	public bool	isEnd() {
		if(hasEternalLoop_)		return false;
		// Remaining draws are the summed user limits minus draws made, so zero means every limit
		// is used up.
		if(getUserLimitNum() == 0)	return true;
		return false;
	}
	public void	getLoopCount(out int loop, out int count) {
		if(0 < loopCount_) {
			// Example: loopCount_ 3 and 7 draws give loop 2 and count 1, which become 3 and 2
			// after the one-based shift.
			loop	= drawCount_ / loopCount_;
			count	= drawCount_ % loopCount_;
		}
		else {
			loop	= 0;
			count	= drawCount_;
		}

		loop += 1;
		count+= 1;
	}
	public int	getUserLimitNum() {
		int userall = 0;
		for(int i = 0; i < infoFirst_.Size; ++i) {
			userall += infoFirst_[i].mUserLimitNum;
		}
		for(int i = 0; i < infoLoop_.Size; ++i) {
			userall += infoLoop_[i].mUserLimitNum;
		}
		return userall - drawCount_;
	}
	static bool GatchaInfoCmpFunc(GatchaInfo v0, GatchaInfo v1) {
		return (v0.mCategory < v1.mCategory);
	}

	public void	initialize() {
		infoFirst_.sort(GatchaInfoCmpFunc);
		infoLoop_.sort(GatchaInfoCmpFunc);

		loopCount_ = 0;
		hasEternalLoop_	= false;
		hasLoop_		= false;
		for(int i = 0; i < infoFirst_.Size; ++i) {
			GatchaInfo info = infoFirst_[i];
			// Entries with a step ID of 1 or more count toward loopCount_, and any entry without
			// one marks the offer as looping.
			if(info.mStepupID >= 1) {
				loopCount_++;
			}
			else {
				hasLoop_		|= true;
			}
			// A user limit of 255 sets the eternal-loop flag, which keeps isEnd false.
			if(info.mUserLimitNum == 255) {
				hasEternalLoop_	|= true;
			}
		}
		for(int i = 0; i < infoLoop_.Size; ++i) {
			GatchaInfo info = infoLoop_[i];
			if(info.mUserLimitNum == 255) {
				hasEternalLoop_	|= true;
			}
		}

		update();
	}
	public void	update() {
		drawCount_ = 0;
		for(int i = 0; i < infoFirst_.Size; ++i) {
			GatchaInfo info = infoFirst_[i];
			drawCount_ += (int)info.mUserDrawCount;
		}
		for(int i = 0; i < infoLoop_.Size; ++i) {
			GatchaInfo info = infoLoop_[i];
			drawCount_ += (int)info.mUserDrawCount;
		}

		if(drawCount_ < infoFirst_.Size) {
			gatchaInfo_ = infoFirst_[drawCount_];
		}
		else if(infoLoop_.Size > 0) {
			// Example: 2 one-time entries, 3 repeating entries and 6 draws pick repeating index
			// (6-2)%3 = 1.
			gatchaInfo_ = infoLoop_[(drawCount_ - infoFirst_.Size) % infoLoop_.Size];
		}
		else if(loopCount_ > 0) {
			gatchaInfo_ = infoFirst_[drawCount_ % loopCount_];
		}
	}

	private Array<GatchaInfo>	infoFirst_	= new Array<GatchaInfo>();
	private Array<GatchaInfo>	infoLoop_	= new Array<GatchaInfo>();
	private GatchaInfo	lastGatchaInfo_;

	private int		loopCount_;
	private bool	hasEternalLoop_;
	private bool	hasLoop_;
}

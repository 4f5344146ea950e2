/*
 * Collects gacha infos into a fixed-capacity list of pairs, filled in order. add merges an info
 * into the newest pair with the same group and type whose second slot is empty; otherwise it
 * appends a new pair. Once full, both add methods ignore further input.
 */
using UnityEngine;




public class GatchaPair {
	private	int		capacity_;
	private int 	size_;
	private Pair[]	pairs_;



	public GatchaPair( int capacity ) {
		capacity_	= capacity;
		size_		= 0;
		pairs_		= new Pair[ capacity_ ];
	}



	public void add( _NetTask.GatchaInfo info, DOCMParam.GatchaType type, GameObject prefab ) {
		if ( capacity_ <= size_ ) {
			return;
		}

		// Group 0 never merges. For group 3: A then B give one pair {A, B}, and a third info C
		// opens a new pair {C}.
		if ( 0 < info.mGroupID ) {
			Pair	pair	= find( info.mGroupID, type );
			if ( pair != null && pair.info1_ == null ) {
				pair.info1_ = info;
				return;
			}
		}

		push( info, type, prefab );
	}



	public void addKakuhen( _NetTask.GatchaInfo info, DOCMParam.GatchaType type, GameObject prefab ) {
		if ( capacity_ <= size_ ) {
			return;
		}

		// A matching pair with an empty second slot has its first info replaced instead.
		if ( 0 < info.mGroupID ) {
			Pair	pair	= find( info.mGroupID, type );
			if ( pair != null && pair.info1_ == null ) {
				pair.info0_ = info;
				if ( pair.info1_ != null ) {
					pair.info1_ = null;
				}
				return;
			}
		}

		push( info, type, prefab );
	}

	public bool findStepId( uint stepUpId ) {
		bool	ret	= false;
		// The scan stops at the first unused slot. It returns true only for a nonzero step-up ID
		// that matches some pair's first info.
		for ( int i = 0; i < pairs_.Length; ++i ) {
			if ( pairs_[ i ] == null ) {
				break;
			}

			if ( pairs_[ i ].info0_.mStepupID == stepUpId && pairs_[ i ].info0_.mStepupID != 0 ) {
				ret	= true;
				break;
			}
		}
		
		return ret;
	}

	public bool findKakuhen() {
		return false;
	}


	public int		Size		{ get { return size_; } }

	public Pair get( int index ) {
		return pairs_[ index ];
	}

///// private method /////

	private Pair find( ushort groupId, DOCMParam.GatchaType type ) {
		// Searches newest to oldest, so the latest pair of that group and type is found first.
		for ( int i = size_-1; 0 <= i; --i ) {
			if ( type != pairs_[ i ].type_ ) {
				continue;
			}
			if ( pairs_[ i ].info0_.mGroupID == groupId ) {
				return pairs_[ i ];
			}
		}
		return null;
	}

	private void push( _NetTask.GatchaInfo info, DOCMParam.GatchaType type, GameObject prefab ) {
		pairs_[ size_ ]				= new Pair();
		pairs_[ size_ ].info0_		= info;
		pairs_[ size_ ].info1_		= null;
		pairs_[ size_ ].type_		= type;
		pairs_[ size_ ].prefab_		= prefab;
		++size_;
	}


	public class Pair {
		public _NetTask.GatchaInfo			info0_;
		public _NetTask.GatchaInfo			info1_;
		public DOCMParam.GatchaType			type_;
		public GameObject					prefab_;
	}
}

/*
 * A club search panel with a list of results. The player cycles a play policy and a league rank,
 * types a name, and asks the owning Scene_Club to search. Results appear as pooled ClubInfoEntry
 * rows in a scroll list. set must run before Start, because Start uses parent_ to send a first
 * search. Each successful result saves its filters in the last* fields, and paging reuses those
 * saved filters, not the current controls. A page that comes back null or empty steps page_ back.
 */
using System;using System.Collections;using System.Collections.Generic;using System.Text;using _NetTask;using UnityEngine;public class FindClub:MonoBehaviour{public const string EmptyLine="------";public GameObject clubInfoPrefab_;public UIButton buttonClose_;public UIButton buttonFind_;public SpriteText textPolicy_;public UIButton buttonPolicyLeft_;public UIButton buttonPolicyRight_;public SpriteText textRank_;public UIButton buttonRankLeft_;public UIButton buttonRankRight_;public CustomTextField textFieldName_;public UIButton buttonPageLeft_;public UIButton buttonPageRight_;public UIScrollList scroll_;public SpriteText message_;private Scene_Club parent_;private ObjectUtil.GameObjectCache gameObjectCache_;private CLUB_PLAY_ATTR clubPolicy_;private int leagueRank_;private string lastClubName_=String.Empty;private CLUB_PLAY_ATTR lastClubPolicy_;private int lastLeagueRank_;private int page_;public void set(Scene_Club parent){parent_=parent;}
public Scene_Club getSceneClub(){return parent_;}
/// <summary>
/// The opening request uses an empty name and passes true as its last argument, where the user
/// searches pass false. Its result goes to onResultFindClubDelegate, so it also fills the saved
/// filters.
/// </summary>
void Start(){gameObjectCache_=new ObjectUtil.GameObjectCache(clubInfoPrefab_,transform);var gameContext=GameContext.instance;var soundDB=gameContext.mAudioDB;var sound=soundDB.get(AudioDB.Category.System,(int)AudioDB.System.ok);buttonClose_.soundOnClick=(soundDB.get(AudioDB.Category.System,(int)AudioDB.System.window_close_a));buttonFind_.soundOnClick=(sound);buttonPolicyLeft_.soundOnClick=(sound);buttonPolicyRight_.soundOnClick=(sound);buttonRankLeft_.soundOnClick=(sound);buttonRankRight_.soundOnClick=(sound);buttonPageLeft_.soundOnClick=(sound);buttonPageRight_.soundOnClick=(sound);buttonClose_.SetValueChangedDelegate(onClickClose);buttonFind_.SetValueChangedDelegate(onClickFind);buttonPolicyLeft_.SetValueChangedDelegate(onClickPolicyLeft);buttonPolicyRight_.SetValueChangedDelegate(onClickPolicyRight);buttonRankLeft_.SetValueChangedDelegate(onClickRankLeft);buttonRankRight_.SetValueChangedDelegate(onClickRankRight);buttonPageLeft_.SetValueChangedDelegate(onClickPageLeft);buttonPageRight_.SetValueChangedDelegate(onClickPageRight);setNotFound(false);setPolicy();setLeagueRank();parent_.findClub(onResultFindClubDelegate,page_,String.Empty,leagueRank_,clubPolicy_,true);}
void resetPage(){page_=0;lastClubName_=String.Empty;lastClubPolicy_=0;lastLeagueRank_=0;}
void setNotFound(bool enable){message_.gameObject.SetActive(enable);}
void setPolicy(){textPolicy_.Text=GameStatic.ClubPolcyName[(int)clubPolicy_];}
void setLeagueRank(){textRank_.Text=GameStatic.ClubLeagueName[leagueRank_];}
/// <summary>
/// This wraps rather than clamps: stepping left below 0 lands on MANIACS, and stepping right past
/// MANIACS lands on NONE, so the arrows cycle.
/// </summary>
void clampPolicy(int t){if(t<0){clubPolicy_=CLUB_PLAY_ATTR.CLUB_PLAY_ATTR_MANIACS;}else if((int)CLUB_PLAY_ATTR.CLUB_PLAY_ATTR_MANIACS<t){clubPolicy_=CLUB_PLAY_ATTR.CLUB_PLAY_ATTR_NONE;}else{clubPolicy_=(CLUB_PLAY_ATTR)t;}}
void onClickPolicyLeft(IUIObject obj){clampPolicy((int)clubPolicy_-1);setPolicy();}
void onClickPolicyRight(IUIObject obj){clampPolicy((int)clubPolicy_+1);setPolicy();}
/// <summary>
/// Ranks wrap over 0 to 6, so left from 0 gives 6 and right from 6 gives 0. ClubLeagueName must
/// hold at least seven entries.
/// </summary>
void clampLeagueRank(int t){if(t<0){leagueRank_=6;}else if(6<t){leagueRank_=0;}else{leagueRank_=t;}}
void onClickRankLeft(IUIObject obj){clampLeagueRank(leagueRank_-1);setLeagueRank();}
void onClickRankRight(IUIObject obj){clampLeagueRank(leagueRank_+1);setLeagueRank();}
void onClickClose(IUIObject obj){parent_.setState(parent_.getPrevState(),gameObject);}
/// <summary>
/// A search with no name, rank 0 and policy NONE gets an error dialog instead. resetPage has
/// already run, so the page and saved filters are cleared even when the search is refused.
/// </summary>
void onClickFind(IUIObject obj){resetPage();var clubName=textFieldName_.Text;if(String.IsNullOrEmpty(clubName)&&(leagueRank_==0)&&(clubPolicy_==CLUB_PLAY_ATTR.CLUB_PLAY_ATTR_NONE)){var gameContext=GameContext.instance;var db=gameContext.mCommonDialogDB;db.createDialog(CommonDialog.ID.ClubErrorFindFilter,onClickError);return;}
// The current rows go back to the cache before the request, so the list stays empty until a result
// arrives.
setNotFound(false);gameObjectCache_.push(scroll_);parent_.findClub(onResultFindClubDelegate,page_,clubName,leagueRank_,clubPolicy_,false);}
void onClickError(UnityEngine.GameObject dialog,int buttonNo){if(buttonNo>=0){UnityEngine.Object.Destroy(dialog);}}
/// <summary>
/// Entries with club ID 0 and the player's own club are skipped. Each other entry gets a cached
/// row, bound to this panel, and is added to the list.
/// </summary>
void setClubInfoes(ClubInfo[]clubInfoes){var scriptCustomSlider=scroll_.GetComponent<CustomSlider>();var gameContext=GameContext.instance;var clubID=gameContext.mUserData.mClubInfo.mClubID;gameObjectCache_.push(scroll_);for(int i=0;i<clubInfoes.Length;++i){if((clubInfoes[i].mClubID==0)||(clubID==clubInfoes[i].mClubID)){continue;}
var entry=gameObjectCache_.pop();entry.GetComponent<ClubInfoEntry>().set(clubInfoes[i],gameObject);scroll_.AddItem(entry);}
scriptCustomSlider.setSliderSize();}
/// <summary>
/// This uses the same skip rule as setClubInfoes, so a result holding only the player's own club
/// counts as empty.
/// </summary>
int countClubInfoes(ClubInfo[]clubInfoes){var gameContext=GameContext.instance;var clubID=gameContext.mUserData.mClubInfo.mClubID;var count=0;for(int i=0;i<clubInfoes.Length;++i){if((clubInfoes[i].mClubID==0)||(clubID==clubInfoes[i].mClubID)){continue;}
++count;}
return count;}
void onResultFindClubDelegate(ClubInfo[]clubInfoes){if(clubInfoes==null){setNotFound(true);return;}
// The name is read from the field when the result arrives. The filters are saved even when every
// entry is skipped, so paging still works after an empty-looking result.
lastClubName_=textFieldName_.Text;lastClubPolicy_=clubPolicy_;lastLeagueRank_=leagueRank_;var count=countClubInfoes(clubInfoes);if(count<=0){setNotFound(true);}
setClubInfoes(clubInfoes);}
/// <summary>
/// Paging is ignored while all saved filters are blank, the same test onClickFind uses to refuse a
/// search.
/// </summary>
void onClickPageLeft(IUIObject obj){if(String.IsNullOrEmpty(lastClubName_)&&(lastLeagueRank_==0)&&(lastClubPolicy_==CLUB_PLAY_ATTR.CLUB_PLAY_ATTR_NONE)){return;}
if(0<page_){--page_;}
setNotFound(false);gameObjectCache_.push(scroll_);parent_.findClub(onResultNextClubDelegate,page_,lastClubName_,lastLeagueRank_,lastClubPolicy_,false);}
void onClickPageRight(IUIObject obj){if(String.IsNullOrEmpty(lastClubName_)&&(lastLeagueRank_==0)&&(lastClubPolicy_==CLUB_PLAY_ATTR.CLUB_PLAY_ATTR_NONE)){return;}
++page_;setNotFound(false);gameObjectCache_.push(scroll_);parent_.findClub(onResultNextClubDelegate,page_,lastClubName_,lastLeagueRank_,lastClubPolicy_,false);}
void decPage(){if(0<page_){--page_;}}
/// <summary>
/// A null or fully skipped result undoes the step. For example, going right from page 1 to 2 and
/// getting nothing returns page_ to 1, and the emptied list shows the not-found message.
/// </summary>
void onResultNextClubDelegate(ClubInfo[]clubInfoes){if(clubInfoes==null){decPage();setNotFound(true);return;}
var count=countClubInfoes(clubInfoes);if(count<=0){decPage();setNotFound(true);return;}
setClubInfoes(clubInfoes);}}

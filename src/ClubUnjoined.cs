/*
 * The panel shown in the club scene before the player belongs to a club. It sets click sounds and
 * handlers on its five buttons. set must supply the owning Scene_Club before any click. Close
 * destroys that scene's whole game object. Find and create ask the scene to change state and pass
 * this panel's game object. Both help buttons open the same club help web view.
 */
using System;using System.Collections;using System.Text;using _NetTask;using UnityEngine;public class ClubUnjoined:MonoBehaviour{public UIButton buttonClose_;public UIButton buttonCreate_;public UIButton buttonFind_;public UIButton buttonHelp_;public UIButton buttonHelp2_;private Scene_Club parent_;
/// <summary>
/// Close uses the window-close sound, and the other four buttons share the ok sound.
/// </summary>
void Start(){var gameContext=GameContext.instance;var soundDB=gameContext.mAudioDB;var sound=soundDB.get(AudioDB.Category.System,(int)AudioDB.System.ok);buttonClose_.soundOnClick=(soundDB.get(AudioDB.Category.System,(int)AudioDB.System.window_close_a));buttonCreate_.soundOnClick=(sound);buttonFind_.soundOnClick=(sound);buttonHelp_.soundOnClick=(sound);buttonHelp2_.soundOnClick=(sound);buttonClose_.SetValueChangedDelegate(onClickClose);buttonCreate_.SetValueChangedDelegate(onClickCreate);buttonFind_.SetValueChangedDelegate(onClickFind);buttonHelp_.SetValueChangedDelegate(onClickHelp);buttonHelp2_.SetValueChangedDelegate(onClickHelp);}
public void set(Scene_Club parent){parent_=parent;}
void onClickClose(IUIObject obj){UnityEngine.Object.Destroy(parent_.gameObject);}
void onClickFind(IUIObject obj){parent_.setState(Scene_Club.State_FindClub,gameObject);}
void onClickCreate(IUIObject obj){parent_.setState(Scene_Club.State_CreateClub,gameObject);}
void onClickHelp(IUIObject obj){WebView.openWebView(GameContext.createClubHelpURL(),false,false,null,null);}}

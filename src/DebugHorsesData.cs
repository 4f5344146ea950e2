/*
 * The horses of one gacha draw and their kakuhen draw infos, kept on the effect's object so the
 * effect can be played again with them: BAP_GachaEffectManager.DoIt copies each draw in, and its
 * debug run reads them back.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugHorsesData : MonoBehaviour
{
	public List<_NetTask.HorseData> Horses = new List<_NetTask.HorseData>();
	public List<_NetTask.KAKUHEN_DRAW_INFO> DrawInfos = new List<_NetTask.KAKUHEN_DRAW_INFO>();
}

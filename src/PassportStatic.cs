/*
 * Holds passport state on a Unity component: a flag, a uint that starts at 34, a ulong and four
 * dictionaries keyed by uint that hold _NetTask passport types. Each value has a plain get/set
 * property with no checks. The getters return the same dictionary instances, so every caller reads
 * and fills one shared set. Start and Update do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

	//パスポート用統括クラス
	//Passportの定数
public class PassportStatic : MonoBehaviour
{
	private bool update_check_;//他でも使われる可能性のあるイベントになったらいじる
	/// <summary>
	/// The public field and the SAKUSAKUOPEN property read and write the same value. Unity
	/// serializes public fields, so an Inspector value can replace 34.
	/// </summary>
	public uint SAKUSAKUOPEN_ = 34;//させるかどうかはお任せ
    private ulong SakusakuOpningTime_;
    Dictionary<uint, _NetTask.PassportSchedule> ScheduleList_ = new Dictionary<uint, _NetTask.PassportSchedule>();
    Dictionary<uint, _NetTask.UserPassportInfo> UserPassportInfoList_ = new Dictionary<uint, _NetTask.UserPassportInfo>();
	/// <summary>
	/// Each key maps to a list, so one key can hold several items.
	/// </summary>
	Dictionary<uint, List<_NetTask.PassportItem>> PassportItemList_ = new Dictionary<uint, List<_NetTask.PassportItem>>();
	Dictionary<uint, _NetTask.PassportInfo> PassportInfoList_ = new Dictionary<uint, _NetTask.PassportInfo>();

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
    public bool update_check
    {
        get { return update_check_; }
        set { update_check_ = value; }
    }
    public uint SAKUSAKUOPEN
    {
        get { return SAKUSAKUOPEN_; }
        set { SAKUSAKUOPEN_ = value; }
    }
    public ulong SakusakuOpningTime
    {
        get { return SakusakuOpningTime_; }
        set { SakusakuOpningTime_ = value; }
    }
    /// <summary>
    /// The setter replaces the whole dictionary. Code still holding the old reference keeps the old
    /// contents.
    /// </summary>
    public Dictionary<uint, _NetTask.PassportSchedule> ScheduleList
    {
        get { return ScheduleList_; }
        set { ScheduleList_ = value; }
    }
    public Dictionary<uint, _NetTask.UserPassportInfo> UserPassportInfoList
    {
        get { return UserPassportInfoList_; }
        set { UserPassportInfoList_ = value; }
    }
    public Dictionary<uint, List<_NetTask.PassportItem>> PassportItemList
    {
        get { return PassportItemList_; }
        set { PassportItemList_ = value; }
    }
    public Dictionary<uint, _NetTask.PassportInfo> PassportInfoList
    {
        get { return PassportInfoList_; }
        set { PassportInfoList_ = value; }
    }

}

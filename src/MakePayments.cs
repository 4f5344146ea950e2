/*
 * Sets a shopping menu's payment object type to 20000 when its bought object type is 1. The ref
 * overload checks GameStatic.hasExtraItem first. If the menu has an extra item, it converts a
 * byte-level copy, records the extra item's bought data in extraMap, and hands the copy back to
 * the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;

public class MakePayments
{
    public bool convert(_NetTask.ShoppingMenu menu)
    {
        if ( menu.mBuy.mObjectType != 1 )
        {
            return true;
        }
        // Menus whose bought object type is not 1 are returned untouched.
        menu.mPay.mObjectType = 20000;
        return true;
    }

    /// <summary>
    /// menu を連打などで書き換えないよう、 convert した内容を extraMap にいれている。extraMap に入っていない場合は menu をそのままくわえておく。
    /// </summary>
    public bool convert(ref _NetTask.ShoppingMenu menu, Dictionary<uint, _NetTask.ObjectData> extraMap)
    {
        if( GameStatic.hasExtraItem(menu) )
        {
            _NetTask.ShoppingMenu copy = new _NetTask.ShoppingMenu();
            copy.FromArray(menu.ToArray());
            // Keyed by menu ID, so a repeated ID overwrites the earlier entry.
            extraMap[copy.mShoppingMenuID] = GameStatic.getExtraItem(menu).mBuy;

            if( !convert(copy) )
            {   // 不明なケース
                return false;
            }
            // Through ref the caller receives the converted copy, and the object it passed in
            // keeps its values.
            menu = copy;
            return true;
        }


        if( !convert(menu) )
        {   // 不明なケース     対象以外
            return false;
        }
        return true;
    }
}

/*
 * Stores 32 boolean flags in one uint, reading and writing single bits by index 0 to 31 or setting
 * all of them at once.
 */
using UnityEngine;

/// <summary>
/// ビットフラグを使用するのに使います。
/// 32ビット用
/// </summary>
public struct BitFlag32 {
  uint flags_;

  public bool get(int index){
    return 0 != (flags_ & (1 << index));
  }
  public void set(int index, bool value){
    if( value ){
      flags_ |= ( 1U << index );
    }
    else{
      flags_ &= ~( 1U << index );
    }
  }
  /// 全部のビットを 1 or 0 を設定する
  public void setAll(bool value){
    if( value ){
      flags_ = ( ~0U );
    }
    else{
      flags_ = 0U;
    }
  }
}

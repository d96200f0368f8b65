/*
 * A coin whose collection calls Utils.LevelState.collectKey; its type and glow fields are set in
 * the Inspector.
 */
using UnityEngine;

public class BlackCoin : CoinBase {
  #region Inspector
  public int type;
  public GameObject glow;
  #endregion

  #region Protected methods
  
  protected override void uponCollection() { Utils.LevelState.collectKey(); }
  #endregion
}

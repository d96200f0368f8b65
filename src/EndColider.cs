/*
 * A trigger that makes any player-tagged object entering it win and ignores everything else.
 */
using UnityEngine;

public class EndColider : MonoBehaviour
{
  void OnTriggerEnter(Collider other)
  {
    if (!other.gameObject.CompareTag(GeneralInfo.TAG_PLAYER)) return;
    other.GetComponent<Orbot.InGameHandling>().doWin();
  }
}

/*
 * A trigger that calls fall on the handler of any player-tagged object that enters it.
 */
using UnityEngine;

public class FallOnColide : MonoBehaviour
{
  void OnTriggerEnter(Collider other)
  {
    if (!other.gameObject.CompareTag(GeneralInfo.TAG_PLAYER)) return;
    other.GetComponent<Orbot.InGameHandling>().fall();
  }
}

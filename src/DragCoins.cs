using UnityEngine;

/// <summary>
/// Sits on the ball. While powerLeft (seconds, topped up by Magnet) lasts, the coins of this
/// player's world within range fly to the ball, which then collects them.
/// </summary>
public class DragCoins : MonoBehaviour {
    public float powerLeft;
    public float range = 10;
    public float speed = 30;

    void Update() {
        if (powerLeft <= 0) return;
        powerLeft -= Time.deltaTime;
        var position = transform.position;
        foreach (CoinBase coin in FindObjectsOfType(typeof(CoinBase))) {
            // Each player's world copy sits on that player's layer.
            if (coin.gameObject.layer != gameObject.layer) continue;
            var coinTrans = coin.transform;
            if ((coinTrans.position - position).magnitude < range)
                coinTrans.position = Vector3.MoveTowards(coinTrans.position, position, speed * Time.deltaTime);
        }
    }
}

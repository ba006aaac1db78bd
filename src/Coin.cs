using UnityEngine;

/// <summary>
/// A coin for level. Uses a collider trigger and a CoinHandler script for announcing
/// a collision.
/// </summary>
public class Coin : MonoBehaviour {

    /// <summary>
    /// Set once on the first trigger and cleared only by PrepareCoin, so a coin is reported to the
    /// handler at most once per level.
    /// </summary>
    private bool collided = false;
    private CoinHandler coinHandler;
    private float aniTime = 0.0f;

    public bool Collided
    {
        get { return collided; }
    }

    /// <summary>
    /// Moves the particle and rotates it if collided... and deactivates it when life of animation is over.
    /// CoinHandler is normally giving the animation time execution.
    /// </summary>
    /// <returns>
    /// True if still in animation. False if animation ended.
    /// </returns>
    public bool UpdateAnimation()
    {
        // A coin that was never collected does not animate. If it is in the handler's list anyway,
        // the handler hides it on the next frame.
        if (!collided)
            return false;

        aniTime += Time.deltaTime;

        float vx = coinHandler.aniVx * aniTime;
        // Projectile arc: y = vy*t + 0.5*g*t². With defaults vy 6 and g -30, the coin peaks at t
        // 0.2 (y 0.6) and is at y -4.8 when t reaches the 0.8 s life.
        float y = coinHandler.aniVy * aniTime + coinHandler.aniGrav * 0.5f * aniTime * aniTime;

        float angle = coinHandler.aniRotation * aniTime;

        // Local position is overwritten, so the path is relative to the parent, starting from the
        // origin rather than the coin's placed spot. Only z is kept.
        transform.localPosition = new Vector3(vx, y, transform.localPosition.z);
        transform.localEulerAngles = new Vector3(0.0f, angle, 0.0f);

        return (aniTime < coinHandler.aniLife);
    }

    /// <summary>
    /// Checks OnTriggerEnter event and decides, if the coin is colliding now... and report collision to an CoinHandler
    /// script. The collider will be deactivated after collision for avoiding recollisions.
    /// </summary>
    /// <param name='collider'>
    /// Collider.
    /// </param>
    private void OnTriggerEnter(Collider collider)
    {
        if (collided)
            return;

        // coinHandler is set only by PrepareCoin, so that call must come before any trigger.
        coinHandler.OnCollectingCoin(this);

        collided = true;
        // Disabling the collider stops further trigger events, not just further reports.
        this.collider.enabled = false;
    }

    /// <summary>
    /// If the coin is reused in another level, this function must be called after each level start.
    /// </summary>
    /// <param name='coinHandler'>
    /// Coin handler.
    /// </param>
    public void PrepareCoin(CoinHandler coinHandler)
    {
        collided = false;
        collider.enabled = true;
        aniTime = 0.0f;
        // Brings back a coin that the handler hid after its previous collect animation.
        gameObject.SetActiveRecursively(true);

        this.coinHandler = coinHandler;
    }

}

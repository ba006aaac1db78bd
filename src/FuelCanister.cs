using UnityEngine;

/// <summary>
/// A fuel canister is a colliding object holding an additional amount of fuel and uses
/// a collider trigger, animation and a FuelCanisterHandler script for announcing a collision.
/// </summary>
public class FuelCanister : MonoBehaviour {

    public Animation animationOnCollecting;
    public ParticleSystem particleSystemOnCollecting;
    private bool collided = false;

    private FuelCanisterHandler canisterHandler;


    public bool Collided
    {
        get { return collided; }
    }

    private void Update()
    {
        if (animationOnCollecting != null)
        {
            // After collection, the canister stays visible until its collect animation finishes.
            // Without an animation, it hides on the next frame.
            if (collided && (animationOnCollecting.isPlaying == false))
                gameObject.SetActiveRecursively(false);
        }
        else
            if (collided)
                gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Checks OnTriggerEnter event and decides, if the canister is colliding now... and report collision to an 
    /// FuelCanisterHandler script. Further collisions are ignored after the first one.
    /// </summary>
    /// <param name='collider'>
    /// Collider.
    /// </param>
    private void OnTriggerEnter(Collider collider)
    {
        // Only the flag blocks repeated triggers. The collider stays enabled, unlike Coin.
        if (collided)
            return;

        if (animationOnCollecting != null)
            animationOnCollecting.Play();

        if (particleSystemOnCollecting != null)
            particleSystemOnCollecting.Play(true);

        // canisterHandler is set only by PrepareCanister, so that call must precede any trigger.
        canisterHandler.OnCollectingCanister(this);
        collided = true;
    }

    /// <summary>
    /// If the canister is reused in another level, this function must be called after each level start.
    /// </summary>
    /// <param name='canisterHandler'>
    /// Canister handler.
    /// </param>
    public void PrepareCanister(FuelCanisterHandler canisterHandler)
    {
        collided = false;
        // Brings back a canister that hid itself in Update after an earlier collection.
        gameObject.SetActiveRecursively(true);

        this.canisterHandler = canisterHandler;
    }

}

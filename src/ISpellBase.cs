using UnityEngine;

/// <summary>
/// Interface for the objects that spells spawn, which hit things and deal damage on behalf of their emitter
/// </summary>
public interface ISpellBase
{
    /// <summary>
    /// Called when the spell's collider hits another collider.
    /// </summary>
    void OnCollisionEnter(Collision collision);

    /// <summary>
    /// Scales the damage the spell deals from then on, by 1.5 when it hits a reflection wall.
    /// </summary>
    void MultiplyDamageBy(float multiplicationFactor);

    /// <summary>
    /// Deals the damage to the hit target in the name of the spell's emitter.
    /// </summary>
    void InflictDamage(GameObject hitTarget, float damage);
}

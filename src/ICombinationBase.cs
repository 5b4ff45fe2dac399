using UnityEngine;

/// <summary>
/// Interface that taks in the emitter and casts the spell linking back the damaged or cooldowns etc to their stats class
/// </summary>
public interface ICombinationBase
{
    /// <summary>
    /// The caster's GameObject is passed, and the spell's effects are applied to or spawned from
    /// it.
    /// </summary>
    void Cast(GameObject emitter);
    
    // Default no-op function for ICombBase implementers
    void MakeSound() { }
}

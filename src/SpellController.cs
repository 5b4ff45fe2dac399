using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Class that handles spell casting by the player
/// </summary>
public class SpellController : MonoBehaviour
{
    /// <summary>
    /// None is 0, so a fresh or cleared pill array sorts empty slots first; Red, Green, Blue keep
    /// ascending values because casting sorts by this order.
    /// </summary>
    public enum Pills
    {
        None,
        Red,
        Green,
        Blue
    }

    //The pills being used to cast
    public Pills[] m_CurrentPillArray = new Pills[3];

    //The combination of (three in any order) pills to get a spell
    private ICombinationBase m_EquippedCombination;

    //The current index (in the pill array) that represents the next pill to be added
    private int m_CurrentPillIndex;

    //Specifies whether the player is capable of casting atm or not (used to block the player from casting during certain time frames)
    private bool m_CanCast = true;

    // Stores a reference to this object's player stats
    private PlayerStats m_PlayerStats;

    // Used to store the cooldowns of each spell
    private readonly Dictionary<string, float> m_CooldownLookup = new Dictionary<string, float>()
    {
        { "AAAHeal", 3 },
        { "AABWall", 3 },
        { "AAXPepperSpray", 0.5f },
        { "BBBShield", 0.5f },
        { "BBATurret", 0.5f },
        { "BBXArena", 4 },
        { "XXXFireball", 0.5f },
        { "XXACart", 2 },
        { "XXBDrain", 0.5f },
        { "ABXGoldenShot", 0.5f },
    };

    // Stores the cooldowns of each spell
    private readonly List<(string, float)> m_Cooldowns = new List<(string, float)>();

    /// <summary>
    /// When the character spawns, get a reference to the player stats attached to the character
    /// </summary>
    void Start()
    {
        // Stays null if the component is missing; every pill and undo handler checks for that and
        // then does nothing.
        m_PlayerStats = gameObject.GetComponent<PlayerStats>();
    }

    /// <summary>
    /// Triggered by pressing A on the Xbox Controller, use a green pill (adds a green pill to the spell)
    /// </summary>
    /// <param name="context">The input action being called</param>
    public void OnPressA(InputAction.CallbackContext context)
    {
        // Index 3 means all three slots are filled, so any further pill is ignored until a cast or
        // undo frees a slot.
        if (context.started && m_CurrentPillIndex != 3 && m_PlayerStats != null)
        {
            var pillStorage = m_PlayerStats.PillStorage;
            // Item2 of the storage tuple is the green count; a pill is only queued when one is in
            // stock, so the count never goes below zero.
            if (pillStorage.Item2 > 0)
            {
                // Stock is taken before the slot is written; Undo gives it back using the colour
                // left in the slot.
                m_PlayerStats.PillStorage = (pillStorage.Item1, pillStorage.Item2 - 1, pillStorage.Item3);
                //change the pill array to add it
                m_CurrentPillArray[m_CurrentPillIndex] = Pills.Green;
                m_CurrentPillIndex++;
            }
        }
    }

    /// <summary>
    /// Triggered by pressing B on the Xbox Controller, use a red pill (adds a red pill to the spell)
    /// </summary>
    /// <param name="context">The input action being called</param>
    public void OnPressB(InputAction.CallbackContext context)
    {
        if (context.started && m_CurrentPillIndex != 3 && m_PlayerStats != null)
        {
            var pillStorage = m_PlayerStats.PillStorage;
            // Item1 of the storage tuple is the red count.
            if (pillStorage.Item1 > 0)
            {
                m_PlayerStats.PillStorage = (pillStorage.Item1 - 1, pillStorage.Item2, pillStorage.Item3);
                //change the pill array to add it
                m_CurrentPillArray[m_CurrentPillIndex] = Pills.Red;
                m_CurrentPillIndex++;
            }
        }
    }

    /// <summary>
    /// Triggered by pressing X on the Xbox Controller, use a blue pill (adds a blue pill to the spell)
    /// </summary>
    /// <param name="context">The input action being called</param>
    public void OnPressX(InputAction.CallbackContext context)
    {
        if (context.started && m_CurrentPillIndex != 3 && m_PlayerStats != null)
        {
            var pillStorage = m_PlayerStats.PillStorage;
            // Item3 of the storage tuple is the blue count.
            if (pillStorage.Item3 > 0)
            {
                m_PlayerStats.PillStorage = (pillStorage.Item1, pillStorage.Item2, pillStorage.Item3 - 1);
                //change the pill array to add it
                m_CurrentPillArray[m_CurrentPillIndex] = Pills.Blue;
                m_CurrentPillIndex++;
            }
        }
    }

    /// <summary>
    /// Triggered on start and cancel hold on bumper buttons, undoes last pill
    /// </summary>
    /// <param name="context">The input action being called</param>
    public void Undo(InputAction.CallbackContext context)
    {
        // Holding the button down results in two 'context's

        if (context.started && m_CurrentPillIndex != 0 && m_PlayerStats != null)
        {
            //since it will add one pill at end of last pill clicked we minus one
            m_CurrentPillIndex--;
            var pillStorage = m_PlayerStats.PillStorage;

            // The slot at the decremented index is the last pill queued, and its colour decides
            // which stock gets the pill back.
            switch (m_CurrentPillArray[m_CurrentPillIndex])
            {
                case Pills.Red:
                    m_PlayerStats.PillStorage = (pillStorage.Item1 + 1, pillStorage.Item2, pillStorage.Item3);
                    break;
                case Pills.Green:
                    m_PlayerStats.PillStorage = (pillStorage.Item1, pillStorage.Item2 + 1, pillStorage.Item3);
                    break;
                case Pills.Blue:
                    m_PlayerStats.PillStorage = (pillStorage.Item1, pillStorage.Item2, pillStorage.Item3 + 1);
                    break;
                default:
                    // A None slot below the index would mean the array and the index have fallen
                    // out of step.
                    throw new Exception("Pill was empty");
            }

            // The freed slot is set back to None so that a later pill overwrites an empty slot.
            m_CurrentPillArray[m_CurrentPillIndex] = Pills.None;
        }
    }

    /// <summary>
    /// Used by backend/dev to unlock casting
    /// </summary>
    public void EnableCasting() => m_CanCast = true;

    /// <summary>
    /// Used by backend/dev to lock casting
    /// </summary>
    public void DisableCasting() => m_CanCast = false;

    /// <summary>
    /// Triggered when the x button on the xbox controller is pressed
    /// Casts a spell if three pills are queued
    /// </summary>
    /// <param name="context">The input action being called</param>
    public void OnCast(InputAction.CallbackContext context)
    {
        // With fewer than three pills, or while a spell has disabled casting, the queue is left
        // untouched.
        if (m_CurrentPillIndex != 3 || !m_CanCast)
        {
            // This handler does not test context.started, so each phase of one press can reach
            // this point.
            return;
        }

        //orders pills in order (RGB), in the enum Red is 1, Green is 2, etc..
        m_CurrentPillArray = m_CurrentPillArray.OrderBy(x => (int)x).ToArray();

        //selects a class deciding the type of spell cast from the 3-tuple using pattern matching
        SelectSpell((m_CurrentPillArray[0], m_CurrentPillArray[1], m_CurrentPillArray[2]));

        // If the spell is still in cooldown don't cast the spell
        if (m_Cooldowns.Exists(x => x.Item1 == m_EquippedCombination.ToString()))
        {
            // A spell on cooldown leaves the sorted pills queued, so pressing cast again retries
            // the same spell once its cooldown ends.
            return;
        }

        // The pills are cleared only after a successful cast, so their stock is not refunded.
        Cast();

        //clears current array and sets index to 0, awaiting new spell
        m_CurrentPillArray = new Pills[3];
        m_CurrentPillIndex = 0;
    }

    /// <summary>
    /// Function to emulate Python-like tuple pattern matching, selects the right equipped combination
    /// </summary>
    /// <param name="pills">A tuple containing the pills used to cast the current spell</param>
    private void SelectSpell((Pills,Pills,Pills) pills)
    {
        //if spell already had previous combination, delete it
        if (gameObject.GetComponent<ICombinationBase>() is Component comp)
        {
            // Destroy is deferred to the end of the frame, so GetComponent can still find the old
            // component until then.
            Destroy(comp);
        }

        // The tuple arrives sorted as Red, Green, Blue, so each case lists its pills in ascending
        // order. The ten cases cover every multiset of three pills.
        switch (pills)
        {
            // RRR = Shield
            case (Pills.Red, Pills.Red, Pills.Red):
                // The component type's ToString gives the cooldown key, which must match an entry
                // in m_CooldownLookup.
                m_EquippedCombination = gameObject.AddComponent<BBBShield>();
                break;
            // RRG = Turret
            case (Pills.Red, Pills.Red, Pills.Green):
                m_EquippedCombination = gameObject.AddComponent<BBATurret>();
                break;
            // RRB = Arena
            case (Pills.Red, Pills.Red, Pills.Blue):
                m_EquippedCombination = gameObject.AddComponent<BBXArena>();
                break;
            // RGG = Barrier
            case (Pills.Red, Pills.Green, Pills.Green):
                m_EquippedCombination = gameObject.AddComponent<AABWall>();
                break;
            // RGB = Syringe
            case (Pills.Red, Pills.Green, Pills.Blue):
                m_EquippedCombination = gameObject.AddComponent<ABXGoldenShot>();
                break;
            // GGG = Heal
            case (Pills.Green, Pills.Green, Pills.Green):
                m_EquippedCombination = gameObject.AddComponent<AAAHeal>();
                break;
            // GGB = Pepper
            case (Pills.Green, Pills.Green, Pills.Blue):
                m_EquippedCombination = gameObject.AddComponent<AAXPepperSpray>();
                break;
            // RBB = Drain
            case (Pills.Red, Pills.Blue, Pills.Blue):
                m_EquippedCombination = gameObject.AddComponent<XXBDrain>();
                break;
            // GBB = Bomb
            case (Pills.Green, Pills.Blue, Pills.Blue):
                m_EquippedCombination = gameObject.AddComponent<XXACart>();
                break;
            // BBB = Fireball
            case (Pills.Blue, Pills.Blue, Pills.Blue):
                m_EquippedCombination = gameObject.AddComponent<XXXFireball>();
                break;
        }
    }

    /// <param name="spellName">Identifier for the spell we want to cooldown</param>
    public void AddCooldown(string spellName) => m_Cooldowns.Add((spellName, m_CooldownLookup[spellName]));

    /// <summary>
    /// Apply the spell effect
    /// </summary>
    public void Cast()
    {
        // Fire the spell off, let the spell handle its own effect on the PlayerStats class
        m_EquippedCombination.Cast(this.gameObject);

        // Mark the spell as "cast off" (i.e send it to cooldown)
        AddCooldown(m_EquippedCombination.ToString());
    }

    /// <summary>
    /// Update cooldown timers
    /// </summary>
    void Update()
    {
        // Removing an entry shifts the later ones down, so i steps back to tick the entry that
        // takes its place this frame.
        for (int i = 0; i < m_Cooldowns.Count; i++)
        {
            var cd = m_Cooldowns[i];
            // The value is the remaining seconds; with the table's 0.5 s and a frame of 0.016 s,
            // it expires after about 32 frames.
            var ticked = (cd.Item1, cd.Item2 - Time.deltaTime);
            if (ticked.Item2 <= 0)
            {
                // Remove matches the first equal tuple; this is the same entry because i walks the
                // list in order.
                m_Cooldowns.Remove(cd);
                i--;
            }
            else
            {
                m_Cooldowns[i] = ticked;
            }
        }
    }
}

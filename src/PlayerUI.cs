/*
 * Draws one player's HUD every frame by reading PlayerStats, SpellController and PlayerMovement on
 * the same object. Three pill images are colored by the current pill slots, and two materials get
 * a "_RemovedSegments" value for the health and dash bars.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUI : MonoBehaviour
{
    private PlayerStats m_Stats;
    private SpellController m_SpellController;
    private PlayerMovement m_Movement;

    public Material HealthbarMaterial;
    public Material DashbarMaterial;

    public Image pill1;
    public Image pill2;
    public Image pill3;
    private Image[] m_PillImages;

    private void Start()
    {
        m_Stats = gameObject.GetComponent<PlayerStats>();
        m_SpellController = gameObject.GetComponent<SpellController>();
        m_Movement = gameObject.GetComponent<PlayerMovement>();
        // The array order links pill1 to pill3 with the slots 0 to 2 of m_CurrentPillArray.
        m_PillImages = new Image[] { pill1, pill2, pill3 };
    }

    private void Update()
    {
        UpdateHealthbar();
        UpdateOrbs();
    }

    private void UpdateOrbs()
    {
        SpellController.Pills[] array = m_SpellController.m_CurrentPillArray; 
        // Reads three slots, so m_CurrentPillArray must hold at least three entries.
        for (int i = 0; i < 3; i++)
        {
            switch (array[i])
            {
                case SpellController.Pills.None:
                    m_PillImages[i].color = new Color32(210, 210, 210, 255);
                    break;
                case SpellController.Pills.Blue:
                    m_PillImages[i].color = new Color32(0, 97, 255, 255);
                    break;
                case SpellController.Pills.Red:
                    m_PillImages[i].color = new Color32(215, 38, 38, 255);
                    break;
                case SpellController.Pills.Green:
                    m_PillImages[i].color = new Color32(34, 190, 32, 255);
                    break;
            }
        }
    }

    private void UpdateHealthbar()
    {
        // Gives 1 just after a dash, since the timer is set to the full cooldown, and falls to 0
        // when the dash is ready again.
        float dashPercentage = m_Movement.dashCooldownTime / m_Movement.dashCooldown;
        DashbarMaterial.SetFloat("_RemovedSegments", dashPercentage);

        float healthPercentage = m_Stats.HP / m_Stats.HPmax;
        // HP maps from 0 to 1000 onto 1 to 6, so removed segments run from 1 at full HP to 6 at
        // zero. For example, HP 500 gives 0.5, then 3.5, and 3.5 removed.
        float healthbarFullness = Remap(healthPercentage, 0, 1, 1, 6);
        float healthbarRemovedSegments = 7 - healthbarFullness;
        HealthbarMaterial.SetFloat("_RemovedSegments", healthbarRemovedSegments);
    }

    private float Remap(float val, float inMin, float inMax, float outMin, float outMax)
    {
        // A straight-line map with no clamping, so negative HP gives more than 6 removed segments.
        return (val - inMin) / (inMax - inMin) * (outMax - outMin) + outMin;
    }
}

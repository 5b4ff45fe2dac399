/*
 * Moves a CharacterController from stored input on the XZ plane, applies gravity, and runs a timed
 * dash with a cooldown. Input callbacks only store values or start work. Update reads
 * m_MovementInput each frame. Dash runs as a coroutine alongside Update, so its movement adds to
 * the normal movement. Shopping-cart mode doubles speed and makes the player keep moving forward.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(CharacterController))]
public class PlayerMovement : MonoBehaviour
{
    private CharacterController m_CharacterController;
    private Vector3 m_PlayerVelocity;
    private bool m_IsPlayerGrounded;
    private Vector2 m_MovementInput = Vector2.zero;

    [SerializeField] private float m_PlayerSpeed = 10.0f;

    private float m_PlayerSpeedMultiplier = 1.0f;
    [SerializeField] private float m_DashSpeed = 20.0f;
    [SerializeField] private float m_DashDuration = 0.2f;
    public float dashCooldown = 2f;
    public float dashCooldownTime;
    private bool m_IsDashAvailable = true;

    [SerializeField] private float gravityValue = -9.81f;

    private ParticleSystem m_DashParticleSystem;

    private bool m_IsShoppingCart;

    private Animator m_Animator;

    private void Start()
    {
        m_CharacterController = gameObject.GetComponent<CharacterController>();
        m_Animator = gameObject.GetComponent<Animator>();
        m_DashParticleSystem = transform.Find("Dash").GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        // A grounded body with downward speed has that speed reset to zero, so gravity does not
        // keep piling up while standing.
        m_IsPlayerGrounded = m_CharacterController.isGrounded;
        if (m_IsPlayerGrounded && m_PlayerVelocity.y < 0)
        {
            m_PlayerVelocity.y = 0f;
        }
        // The cooldown counts down to zero and is clamped there, and the dash comes back when it
        // hits zero. PlayerUI reads dashCooldownTime to draw the dash bar.
        dashCooldownTime = Mathf.Max(dashCooldownTime - Time.deltaTime, 0);
        if (dashCooldownTime <= 0) m_IsDashAvailable = true;
        Vector3 move = new Vector3(m_MovementInput.x, 0, m_MovementInput.y).normalized;
        if (m_IsShoppingCart)
        {
            // Forward is weighted by 200, so input only steers a little. For example, input
            // (1,0,0) with forward (0,0,1) gives roughly (0.005,0,1).
            move = (transform.forward * 200.0f + move).normalized;
        }
        m_CharacterController.Move(move * Time.deltaTime * m_PlayerSpeed * m_PlayerSpeedMultiplier);

        if (move != Vector3.zero)
        {
            m_Animator?.SetBool("IsMoving", true);
            // The body turns to face the move direction. With zero input it keeps its last facing.
            gameObject.transform.forward = move;
        }
        else
        {
            m_Animator?.SetBool("IsMoving", false);
        }

        m_PlayerVelocity.y += gravityValue * Time.deltaTime;
        m_CharacterController.Move(m_PlayerVelocity * Time.deltaTime);
    }

    /// <summary>
    /// The last value read stays in use until the next callback.
    /// </summary>
    public void OnMove(InputAction.CallbackContext context)
    {
        m_MovementInput = context.ReadValue<Vector2>();
    }

    public void OnDash(InputAction.CallbackContext context)
    {
        if (!m_IsDashAvailable) return;
        StartCoroutine(Dash());
        m_DashParticleSystem.Play();
        // This sets the same timer that Update counts down. With the default of 2, the dash is
        // blocked for two seconds.
        dashCooldownTime = dashCooldown;
        m_IsDashAvailable = false;
    }

    public IEnumerator StartDashCooldown()
    {
        m_IsDashAvailable = false;
        yield return new WaitForSeconds(dashCooldown);
        m_IsDashAvailable = true;
    }

    private IEnumerator Dash()
    {
        float startTime = Time.time;
        // Lasts m_DashDuration seconds, 0.2 by default, and adds m_DashSpeed along the current
        // input each frame. With no input, the dash does not move the player.
        while (Time.time < startTime + m_DashDuration)
        {
            m_CharacterController = gameObject.GetComponent<CharacterController>();
            Vector3 move = new Vector3(m_MovementInput.x, 0, m_MovementInput.y).normalized;
            m_CharacterController.Move(move * Time.deltaTime * m_DashSpeed);
            yield return null;
        }
    }

    public void SetShoppingCartState(bool isCart)
    {
        m_IsShoppingCart = isCart;
        // Cart mode doubles speed: at the default 10 the player moves at 20, which GetSpeed also
        // reports.
        m_PlayerSpeedMultiplier = m_IsShoppingCart ? 2.0f : 1.0f;
    }

    public float GetSpeed()
    {
        return m_PlayerSpeed * m_PlayerSpeedMultiplier;
    }
}

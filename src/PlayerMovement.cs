/*
 * Moves a rigidbody player. FixedUpdate sets horizontal velocity from input relative to facing and
 * keeps vertical speed. Update jumps only while touching a collider tagged ground and toggles
 * CameraLook and the cursor lock on Tab. A sudden upward velocity change counts as a landing that
 * deals damage, adds camera stress and plays a sound.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public float speed = 10f;
    public AudioClip hitGround;
    public CameraLook look;
    public StressReceiver receiver;

    private Rigidbody rb;
    private bool onGround;
    Vector3 prevVelocity;
    AudioSource hitGroundSource;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        hitGroundSource = gameObject.AddComponent<AudioSource>();
        hitGroundSource.playOnAwake = false;
        hitGroundSource.clip = hitGround;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Jump")) {
            if (onGround) {
                rb.AddForce(new Vector3(0, 750, 0));
            }
        }

        if (Input.GetKeyDown(KeyCode.Tab)) {
            look.enabled = !look.enabled;

            if (look.enabled) {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            } else {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }

        // Impact is the frame's rise in y velocity beyond 15: falling at -25 then stopping gives
        // 25 - 15 = 10 damage, and stress 10 / maxHealth times 0.9 to 1.
        float landVelocity = (rb.velocity - prevVelocity).y - 15f;

        if (landVelocity < 0)
            landVelocity = 0;
        else {
            GetComponent<PlayerStats>().Damage(landVelocity);
            float stress = (landVelocity / GetComponent<PlayerStats>().maxHealth) * Random.Range(0.9f, 1);
            receiver.InduceStress(stress);
            hitGroundSource.Play();
        }

        prevVelocity = rb.velocity;
    }

    private void FixedUpdate() {
        // normalized keeps diagonal input at the same speed as straight input.
        Vector3 vel = transform.rotation * new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical")).normalized;
        rb.velocity = vel * speed + new Vector3(0, rb.velocity.y, 0);
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.collider.CompareTag("ground")) {
            onGround = true;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.collider.CompareTag("ground")) {
            onGround = false;
        }
    }
}

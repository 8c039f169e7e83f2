/*
 * Reads Input System callbacks into fields and turns them each frame into top-down movement and
 * facing. On PC the player aims at the point where the mouse ray hits the scene; on a controller
 * it aims along the right stick. Interact and Plant raise public flags for 0.1 s through
 * coroutines so other components can poll them, and the matching private pressed flags block
 * repeats until the coroutine clears them. Shoot fires a fan of rigidbody bullets from the
 * firepoint, with a cooldown. Update also refreshes the seed text and advances the frame counter
 * that gates planting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using TMPro;

public class Player_Controller : MonoBehaviour
{
    [Tooltip("Switch between mouse and keyboard and controller")]
    public bool isPC;

    [HideInInspector] public int cropCount;

    // Bullet/Shoot variables
    public GameObject bulletPrefab;
    public GameObject firepoint;
    private bool shootPressed;

    // Movement/Aiming Variables
    [Tooltip("Player movement speed")]
    public float speed = 10f;

    [Tooltip("Speed of the players rotation when aiming")]
    public float movementLookSpeed = 5f;
    private Vector2 move;
    private Vector2 mouseLook;
    private Vector2 joystickLook;
    /// <summary>
    /// World point the mouse aim turns toward; it starts at the origin and keeps its last value
    /// when the mouse ray hits nothing.
    /// </summary>
    private Vector3 rotationTarget;

    // Interact Variables
    [HideInInspector] public bool interact;
    private bool interactPressed;

    // Plant Variables
    [HideInInspector] public bool plant;
    private bool Plant_Pressed;

    // Sound Effects
    public AudioClip[] soundEffects;
    public AudioClip[] ShotgunSound;

    // Seeds/Planting/UI Variables
    public int Seeds;
    public float PlantDelay;
    /// <summary>
    /// Frames since the last plant; Update adds one per frame, so PlantDelay is measured in frames,
    /// not seconds.
    /// </summary>
    private float count;
    public GameObject SeedCounter;

    // Shotgun Spread Variables
    public float minBulletSpeed = 2500f;
    public float maxBulletSpeed = 3500f;
    /// <summary>
    /// Earliest Time.time at which Shoot may fire; it starts at 1 second and is pushed 1.5 s ahead
    /// after each shot.
    /// </summary>
    public float bulletTimer = 1f;
    public int numberOfBullets = 10; // Number of Bullets that come out per right click
    public float spreadAngle = 35f; // Spread angle of the bullets

    void Start()
    {
        // Starting the counter at PlantDelay lets the first plant succeed after a single Update.
        count = PlantDelay;
        // Stops anything on the Bullet layer from colliding with the player's own layer, so fired
        // bullets pass through the shooter.
        Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Bullet"));
    }

    void Update()
    {
        // Plant Counter
        count++;
        SeedCounter.GetComponent<TextMeshProUGUI>().text = "Seeds: " + Seeds;

        if (isPC)
        {
            // Casts a ray from the main camera through the cursor's screen position; on a miss the
            // previous target is kept.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(mouseLook), out RaycastHit hitInfo))
            {
                rotationTarget = hitInfo.point;
            }
            movePlayerWithAim();
        }
        else
        {
            // With the right stick at rest the player faces its movement direction; otherwise it
            // faces the stick while still moving.
            if (joystickLook.x == 0 && joystickLook.y == 0)
            {
                MovePlayer();
            }
            else
            {
                movePlayerWithAim();
            }
        }
    }

    public void OnMove(InputAction.CallbackContext context)
    {
        move = context.ReadValue<Vector2>();
    }

    public void OnMouseLook(InputAction.CallbackContext context)
    {
        mouseLook = context.ReadValue<Vector2>();
    }

    public void OnJoystickLook(InputAction.CallbackContext context)
    {
        joystickLook = context.ReadValue<Vector2>();
    }

    public void MovePlayer()
    {
        Vector3 direction = new Vector3(move.x, 0, move.y);

        if (direction != Vector3.zero)
        {
            // Eases 30% of the remaining way toward the movement heading each frame, so the turn
            // completes over a few frames.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), 0.3f);
        }

        // World-space translation keeps input mapped to world axes whichever way the player faces.
        transform.Translate(direction * speed * Time.deltaTime, Space.World);
    }

    public void movePlayerWithAim()
    {
        if (isPC)
        {
            Vector3 KMAiming = rotationTarget - transform.position;
            // Flattening the vector keeps the player upright, turning only about the vertical
            // axis.
            KMAiming.y = 0;
            Quaternion targetLookRotationMouse = Quaternion.LookRotation(KMAiming);

            // Skips turning when the target sits on the player, or is still at the world origin
            // where it starts before any ray hit.
            if (KMAiming != Vector3.zero && new Vector3(rotationTarget.x, 0, rotationTarget.z) != Vector3.zero)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, targetLookRotationMouse, movementLookSpeed);
            }
        }
        else
        {
            Vector3 ControllerAiming = new Vector3(joystickLook.x, 0, joystickLook.y);

            if (ControllerAiming != Vector3.zero)
            {
                Quaternion targetLookRotationController = Quaternion.LookRotation(ControllerAiming);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetLookRotationController, movementLookSpeed);
            }
        }

        Vector3 direction = new Vector3(move.x, 0, move.y);
        transform.Translate(direction * speed * Time.deltaTime, Space.World);
    }

    public void Interact(InputAction.CallbackContext context)
    {
        if (!interactPressed)
        {
            interact = true;
            interactPressed = true;
            StartCoroutine(InteractOffWithDelay());

            // Integer Range excludes the upper bound, so the draw is 1 to 10 and a sound plays on
            // about one interact in ten.
            if (Random.Range(1, 11) == 5)
            {
                int i = Random.Range(0, soundEffects.Length);
                GetComponent<AudioSource>().PlayOneShot(soundEffects[i]);
            }
        }
    }

    public void Plant(InputAction.CallbackContext context)
    {
        // Three gates: no plant still in its 0.1 s window, at least one seed, and more than
        // PlantDelay frames since the last plant.
        if (!Plant_Pressed && Seeds > 0 && count > PlantDelay)
        {
            plant = true;
            Plant_Pressed = true;
            Seeds = Seeds - 1;
            count = 0;
            StartCoroutine(PlantOffWithDelay());
        }
    }

    public void Shoot(InputAction.CallbackContext context)
    {
        if (!shootPressed)
        {
            if (Time.time >= bulletTimer)
            {
                GetComponent<AudioSource>().PlayOneShot(ShotgunSound[0]);
                shootPressed = true;

                // Example: 35 degrees over 10 bullets gives 35/9 ≈ 3.89 degrees between bullets,
                // starting at -17.5 so the last one lands at +17.5, centred on the firepoint's
                // facing.
                float spread = spreadAngle / (numberOfBullets - 1); // Calculate spread between each bullet
                float startingAngle = -spreadAngle / 2;

                for (int i = 0; i < numberOfBullets; i++)
                {
                    Quaternion rotation = Quaternion.Euler(0, startingAngle + spread * i, 0); // Calculate the rotation for each bullet
                    // The yaw offset is applied on top of the firepoint's rotation, and the force
                    // below pushes along each bullet's own forward axis.
                    GameObject shot = Instantiate(bulletPrefab, firepoint.transform.position, firepoint.transform.rotation * rotation);
                    Rigidbody shotRB = shot.GetComponent<Rigidbody>();
                    float randomSpeed = Random.Range(minBulletSpeed, maxBulletSpeed);
                    shotRB.AddForce(shot.transform.forward * randomSpeed); // Use a random bullet speed
                }

                StartCoroutine(ShootOffWithDelay());
                bulletTimer = Time.time + 1.5f;
            }
        }
    }

    /// <summary>
    /// Keeps interact true for 0.1 s so pollers such as the day cycle can see it, then re-arms the
    /// press.
    /// </summary>
    public IEnumerator InteractOffWithDelay()
    {
        yield return new WaitForSeconds(0.1f);
        interact = false;
        interactPressed = false;
    }

    public IEnumerator PlantOffWithDelay()
    {
        yield return new WaitForSeconds(0.1f);
        plant = false;
        Plant_Pressed = false;
    }

    public IEnumerator ShootOffWithDelay()
    {
        yield return new WaitForSeconds(0.1f);
        shootPressed = false;
    }
}

/*
 * Drives the player car. Each physics step CheckGround updates IsGrounded and the height above
 * ground, then FixedUpdate sets velocity directly for the current mode and applies torque from the
 * rotation input. Update detects flips, reads mouse, key, touch and tilt input, and records
 * distance. The magnet, nitro and spark flags are properties whose setters start the matching
 * GameManager timers, and BoostTimer clears them on expiry. StartTheGame must run first: until
 * Intialize sets gameStarted, the car only glides at a fixed velocity.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class CarController : MonoBehaviour
{
    public Weapon weapon;
    public Spark spark;
    public GameObject coinAnim;
    public WheelJoint2D backWheel;
    public WheelJoint2D frontWheel;
    public Rigidbody2D rb;
    /// <summary>
    /// Ground speed without and with nitro; velNitro also caps upward velocity and sets the motor
    /// speed during a circular stunt.
    /// </summary>
    public const float vel = 23f, velNitro = 30;
    /// determines if the game has started, after user taps on the start button
    internal bool gameStarted = false;
    /// to show landing text based on rotation of car and will be true when car is in air for more than 3sec
    internal bool canShowLandingText = false;
    /// <summary>
    /// Last downward ray distance to a Ground-tagged collider; it is only updated when that ray
    /// hits one.
    /// </summary>
    float _hitDistance;
    /// <summary>
    /// Rotation input: -1 to 1 from the horizontal axis or tilt, or any integer from
    /// SetVerticalAxis.
    /// </summary>
    float rotation;
    // to rotate the car
    float speed;
    internal BoxCollider2D bodyCollider;
    JointMotor2D motor;
    public GameObject boostObj;
    bool _magnetActive;

    // Nitro duration to control the boost timers
    int currentNitroDur;
    bool _nitroActive;

    bool _sparkActive;
    internal bool alreadyFlipped = false;

    // For acceleration control of the vehicle via mobile tilt
    const float xAcc = 10f;
    Vector3 currentAcceleration;
    Vector3 initialAcceleration;

    Vector3 fp;
    Vector3 lp;
    Vector2 jumpForce = new Vector2(0, 27);
    Vector2 explosiveForce = new Vector2(0, 50);
    Vector2 antiJumpForce = new Vector2 (0, 180);
    Vector2 antiJumpMinForce = new Vector2 (0, 100);

    float defaultSpeed = 10f;
    Vector2 initialPos = Vector2.zero;
    bool inExpJump = false;
    internal bool inCirStunt = false;
    /// <summary>
    /// Swipe threshold in screen pixels; any movement over 0.3 pixels counts as a swipe.
    /// </summary>
    float DragDistance = 0.3f;
    public const string GROUND = "Ground";

    /// <summary>
    /// Trigger names, matched against the collider's object name rather than its tag.
    /// </summary>
    public const string SKYCHANGER = "SkyChanger/SpawnNext";
    public const string DESPAWN = "DespawnPrev";
    public const string SPAWN = "SpawnNext";

    public const string BOMB = "Bomb";

    float rotVal;
    bool _inAntiJump = false, _inJump = false, _ground = false;
    public float frontForce = 15, backForce = 15, rotationAdder = 10f;
    /// <summary>
    /// Limits DeSpawnPrev to one call per entry into the despawn trigger; cleared on exit.
    /// </summary>
    bool calledDespawn = false;
    internal bool inStunt;
    public CircleCollider2D[] wheels;

    /// <summary>
    /// Reads 0 while grounded, so the camera zoom, MarkFlip and AntiJump's force choice all see
    /// zero height on the ground.
    /// </summary>
    public float hitDistance 
    {
        get 
        {
            return IsGrounded ? 0 : _hitDistance;
        }
        set 
        {
            _hitDistance = value;
        }
    }

    internal void StartTheGame() 
    {
        StartCoroutine(StartGameRoutine());
    }

    /// <summary>
    /// Freezes rotation until StartGameRoutine releases it; only the first three boost timers are
    /// reset and hidden.
    /// </summary>
    void ResetValues() 
    {
        rb.freezeRotation = true;
        MagnetActive = false;
        for (int i = 0; i < 3; i++)
        {
            GameManager.Instance.boostTimers[i].ResetTheTimer();
        }
        GameManager.Instance.airTimer.StartStopTimer(false);
        weapon.gameObject.SetActive(GameManager.carFire);
        GameManager.Instance.Distance = 0;
    }
    /// <summary>
    /// Three seconds before driving starts, then half a second more before rotation is unfrozen and
    /// the fuel timer is set; fuel burns once the 2 second mini nitro ends.
    /// </summary>
    System.Collections.IEnumerator StartGameRoutine() 
    {
        ResetValues();
        yield return new WaitForSeconds(3);
        Intialize();
        yield return new WaitForSeconds(0.5f);
        rb.freezeRotation = false;
        GameManager.Instance.fuelTime.RunTimer();
        // Setting both flags to false also hides their objects and refreshes the boost UI. The
        // mini nitro runs on until its own timer ends it.
        MagnetActive = SparkActive = false;
    }

    /// <summary>
    /// Sets gameStarted, which switches FixedUpdate from the fixed pre-start velocity to driving,
    /// and starts the 2 second mini nitro.
    /// </summary>
    void Intialize() 
    {
        rb.centerOfMass = Vector2.down * 2;
        SetSpeed(defaultSpeed);
        gameStarted = true;
        EquipNitro(true);
    }
    void SetSpeed(float s) 
    {
        speed = s;
        // motorSpeed is speed times -100, so the default 10 gives -1000 and a circular stunt's 30
        // gives -3000, with torque capped at 5.
        motor = new JointMotor2D { motorSpeed = -speed * 100, maxMotorTorque = 5 };
        backWheel.motor = motor;
        frontWheel.motor = motor;
    }

    /// <summary>
    /// While set, FixedUpdate and RotateVehicle return early, leaving the wheel motor at nitro
    /// speed to move the car.
    /// </summary>
    public void SetCircularStunt(bool val) 
    {
        inCirStunt = val;
        SetSpeed(val ? velNitro : defaultSpeed); 
    }
    internal void AddStuntForce() 
    {
    }

    /// <summary>
    /// Reactivates the car, levels it and lifts it 5 units so it falls back onto the track.
    /// </summary>
    internal void Reset() 
    {
        gameObject.SetActive(true);
        transform.rotation = Quaternion.identity;
        transform.position = new Vector3(transform.position.x, transform.position.y + 5, transform.position.z);
    }

    /// <summary>
    /// The body box test sits inside the wheel loop and returns on the first overlap, so with an
    /// empty wheels array neither test runs and the car counts as airborne.
    /// </summary>
    public void CheckGround() 
    {
        for (int i = 0; i < wheels.Length; i++)
        {
            if (Physics2D.OverlapBox(bodyCollider.transform.position, bodyCollider.size, rb.rotation, GameManager.Instance.whatsGround)) 
            {
                IsGrounded = true;
                return;
            }
            if (Physics2D.OverlapCircle(wheels[i].transform.position, wheels[i].radius, GameManager.Instance.whatsGround)) 
            {
                IsGrounded = true;
                return;
            }
        }
        IsGrounded = false;
        // Airborne only: a 30 unit ray down; heights above 5 arm the landing text, and dropping
        // under 3 ends an anti-jump.
        RaycastHit2D cast = Physics2D.Raycast(transform.position, Vector2.down, 30, GameManager.Instance.whatsGround);
        Debug.DrawRay(transform.position, Vector2.down * 30, Color.red);
        if (cast.collider != null && cast.collider.tag == GROUND)
        {
            hitDistance = cast.distance;
            if (hitDistance > 5)
                canShowLandingText = true;
            if (inAntiJump && hitDistance < 3)
                inAntiJump = false;
        }
    }

    /// <summary>
    /// Setting true shows the magnet timer and restarts it at the full magnet value, so a second
    /// magnet pickup refreshes the duration.
    /// </summary>
    public bool MagnetActive 
    {
        get 
        {
            return _magnetActive;
        }
        set 
        {
            _magnetActive = value;
            GameManager.Instance.magnetTimer.SetActive(_magnetActive);
            if (_magnetActive) 
            {
                GameManager.Instance.magnetTimer.RunTimer(GameManager.GetBoostValue(BoosterType.Magnet));
            }
        }
    }
    /// <summary>
    /// currentNitroDur must be set before this goes true, as EquipNitro does; setting false hides
    /// the boost object but leaves the timer running.
    /// </summary>
    public bool NitroActive 
    {
        get 
        {
            return _nitroActive;
        }
        set 
        {
            _nitroActive = value;
            boostObj.SetActive(_nitroActive);
            if (_nitroActive) 
            {
                GameManager.Instance.nitroTimer.RunTimer(currentNitroDur);
            }
            GameManager.Instance.UpdateBoostUI();
        }
    }

    public bool SparkActive
    {
        get
        {
            return _sparkActive;
        }
        set
        {
            _sparkActive = value;
            spark.SetActive(_sparkActive);
            if (_sparkActive)
            {
                // An argument of 0 makes the timer use the full spark value.
                GameManager.Instance.sparkTimer.RunTimer(0);
            }
            GameManager.Instance.UpdateBoostUI();
        }
    }

    /// <summary>
    /// A mini nitro is ignored while nitro is on, so it never shortens a running boost; a full
    /// pickup always restarts at the full nitro value, and a mini one from idle lasts 2 seconds.
    /// </summary>
    public void EquipNitro(bool mini = false) 
    {
        if (mini && NitroActive)
            return;
        currentNitroDur = GameManager.GetBoostValue(BoosterType.NitroBoost);
        // if not equipped(false) and mini(true) then decrease the duration to 2sec
        if (!NitroActive && mini) 
        {
            currentNitroDur = 2;
        }
        NitroActive = true;
    }
    /// <summary>
    /// Counts a flip only when more than 5 units above ground, and alreadyFlipped stops Update from
    /// counting again.
    /// </summary>
    void MarkFlip(bool front) 
    {
        if (hitDistance > 5) 
        {
            alreadyFlipped = true;
            coinAnim.SetActive(true);
            UIManager.Instance.ShowFlipText(front);
        }
    }

    /// <summary>
    /// The C# remainder keeps the sign, giving -360 to 360: 540 becomes 180 and -540 becomes -180,
    /// both inside the flip windows checked in Update.
    /// </summary>
    float NormalizedRot 
    {
        get 
        {
            return rb.rotation % 360;
        }
    }

    void Start()
    {
        initialAcceleration = Input.acceleration;
        currentAcceleration = Vector3.zero;
        bodyCollider = GetComponent<BoxCollider2D>();
    }

    void TiltControl() 
    {
        // With sensitivity 1, an x tilt of 0.05 gives 0.5; the result is clamped to plus or minus
        // 1.
        var accX = Mathf.Clamp(Input.acceleration.x * xAcc * GameManager.tiltSentivity, -1f, 1f);
        rotation = accX;
    }

    void Update()
    {
        if (!gameStarted)
            return;
        if (!alreadyFlipped) 
        {
            // Filpping both sides
            if (NormalizedRot > 178 && NormalizedRot < 182)
            {
                MarkFlip(true);
            }

            else if (NormalizedRot < -178 && NormalizedRot > -182)
            {
                MarkFlip(false);
            }
        }

        // Order matters: MouseNKeyControl overwrites rotation from the axis each frame and
        // TouchControl runs after it, so tilt, when enabled, wins.
        MouseNKeyControl();
        TouchControl();
        
        GameManager.Instance.Distance = (float) Math.Round(transform.position.x, 2);
    }

    void MouseNKeyControl() 
    {
        rotation = Input.GetAxisRaw("Horizontal");
        if (Input.GetMouseButtonDown(0))
        {
            initialPos = Input.mousePosition;
        }
        // The over-UI check is made only on release; horizontal drags of more than 0.3 pixels play
        // the wiper on a rightward swipe and do nothing leftward, and vertical ones jump or
        // anti-jump.
        if (Input.GetMouseButtonUp(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            Vector3 lastPos = Input.mousePosition;
            float diffX = Mathf.Abs(initialPos.x - lastPos.x);
            float diffY = Mathf.Abs(initialPos.y - lastPos.y);
            if (diffX > DragDistance || diffY > DragDistance)
            {
                if (diffX > diffY)
                {
                    if (initialPos.x > lastPos.x)
                    {
                    }
                    else
                    {
                        GameManager.Instance.PlayWiperAnim();
                    }
                }
                else
                {
                    if (initialPos.y > lastPos.y)
                    {
                        AntiJump();
                    }
                    else
                    {
                        Jump();
                    }

                }
            }
        }

        // A and D rotate the body by rotationAdder degrees at once; S and W mirror the vertical
        // swipes.
        if (Input.GetKeyDown(KeyCode.A))
        {
            RotateVehicleFront(false);
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            AntiJump();
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            RotateVehicleFront(true);
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            Jump();
        }
    }

    public void TouchControl()
    {
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            foreach (var touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    fp = touch.position;
                    lp = touch.position;
                }
                // Checked on every Moved event past the threshold, so one swipe can call Jump or
                // AntiJump many times; their own flags block the repeats.
                if (touch.phase == TouchPhase.Moved)
                {
                    lp = touch.position;
                    if (Mathf.Abs(lp.x - fp.x) > DragDistance || Mathf.Abs(lp.y - fp.y) > DragDistance)
                    { //It's a drag
                      //check if the drag is vertical or horizontal
                        if (Mathf.Abs(lp.x - fp.x) > Mathf.Abs(lp.y - fp.y))
                        {   //If the horizontal movement is greater than the vertical movement...
                            if (lp.x > fp.x)  //If the movement was to the right)
                            {   //Right swipe
                                GameManager.Instance.PlayWiperAnim();
                            }
                            else
                            {   //Left swipe
                            }
                        }
                        else
                        {   //the vertical movement is greater than the horizontal movement
                            if (lp.y > fp.y)  //If the movement was up
                            {   //Up swipe
                                Jump();
                            }
                            else
                            {   //Down swipe
                                AntiJump();
                            }
                        }
                    }
                }
            }
        }

        if (GameManager.Instance.TitlControl) 
        {
            TiltControl();
        }
    }

    void FixedUpdate()
    {
        CheckGround();
        if (!gameStarted) 
        {
            // Before the start the car is pushed at a fixed (3, -3) regardless of input.
            rb.velocity = new Vector2(3f, -3f);
            return;
        }
        if (inCirStunt)
        {
            return;
        }
        if (inAntiJump) 
        {
            // High above the ground, horizontal motion stops so the anti-jump drops the car
            // straight down.
            if (hitDistance > 8)
                rb.velocity = new Vector2(0, rb.velocity.y);
        }
        else if (inExpJump) 
        {
            // For the second after ExplosiveJump, horizontal speed is held at 8.
            rb.velocity = new Vector2(8, rb.velocity.y);
        }
        else 
        {
            // Grounded, x is set to 30 with nitro and 23 without, the clamp leaving both
            // unchanged; airborne, x is kept. Vertical speed is held between -50 and 30.
            rb.velocity = new Vector2(IsGrounded ? Mathf.Clamp(NitroActive ? velNitro : vel, vel, velNitro) : rb.velocity.x, Mathf.Clamp(rb.velocity.y, -50, velNitro));
        }
        RotateVehicle();
    }

    public void Jump() 
    {
        // Jump needs ground contact and no jump or stunt in progress; inJump also freezes rotation
        // until IsGrounded clears it on landing.
        if (IsGrounded && !inJump && !inCirStunt && !inStunt)
        {
            rb.AddForce(jumpForce, ForceMode2D.Impulse);
            inJump = true;
        }
    }
    public void ExplosiveJump(int index) 
    {
        if (index == 1)
        {
            rotVal = xAcc;
        }
        else if (index == 2)
        {
            rotVal = -xAcc;
        }
        else
        {
            // Integer Random.Range excludes its max, so this tilts by -5 to 4 degrees.
            rotVal = UnityEngine.Random.Range(-5, 5);
        }
        rb.rotation = rotVal;
        rb.AddForce(explosiveForce, ForceMode2D.Impulse);
        StartCoroutine(UpdateExplosiveState());
    }

    System.Collections.IEnumerator UpdateExplosiveState() 
    {
        inExpJump = true;
        yield return new WaitForSeconds(1);
        inExpJump = false;
    }

    public bool inAntiJump 
    {
        get 
        {
            return _inAntiJump;
        }
        set 
        {
            // Both flag setters write freezeRotation, so the last one written decides whether
            // rotation is frozen.
            rb.freezeRotation = _inAntiJump = value;
        }
    }
    public bool inJump 
    {
        get 
        {
            return _inJump;
        }
        set 
        {
            rb.freezeRotation = _inJump = value;
        }
    }

    public void AntiJump() 
    {
        if (!IsGrounded && !inAntiJump && !inStunt && !inCirStunt) 
        {
            inAntiJump = true;
            // Below 8 units the downward impulse is 100, higher up 180.
            rb.AddForce(hitDistance < 8 ? -antiJumpMinForce: -antiJumpForce, ForceMode2D.Impulse);
        }
    }

    public void UpdateEngineSound() 
    {
    }

    public bool IsGrounded 
    {
        get 
        {
            return _ground;
        }
        set 
        {
            // Runs every physics step from CheckGround, so the air timer is started or stopped
            // each step; landing clears the jump flags and shows the landing text once with the
            // absolute rotation.
            _ground = value;
            if (_ground) 
            {
                if (inAntiJump)
                {
                    inAntiJump = false;
                }
                if (inJump)
                {
                    inJump = false;
                }
                if (canShowLandingText) 
                {
                    UIManager.Instance.ShowLandingText(Mathf.Abs(rb.rotation));
                    canShowLandingText = false;
                }
            }
            GameManager.Instance.airTimer.StartStopTimer(gameStarted && !_ground);
        }
    }

    public void RotateVehicle() 
    {
        if (inCirStunt)
        {
            return;
        }
        if (rotation > 0)
        {
            // Positive input gives negative torque: input 1, force 15 and a 0.02 s step add -0.3.
            rb.AddTorque(-rotation * frontForce * Time.fixedDeltaTime);
        }
        else if (rotation < 0)
        {
            rb.AddTorque(-rotation * backForce * Time.fixedDeltaTime);
        }
    }

    public void RotateVehicleFront(bool front)
    {
        rb.MoveRotation(front ? rb.rotation - rotationAdder : rb.rotation + rotationAdder);
    }

    public void SetVerticalAxis(int val) 
    {
        // Holds only until the next Update, where MouseNKeyControl reads the axis again.
        rotation = val;
    }

    void OnTriggerEnter2D(Collider2D colInfo)
    {
        switch (colInfo.name)
        {
            case SKYCHANGER:
                GameManager.Instance.cam.ChangeSkyPosition();
            break;
            case DESPAWN:
            if (!calledDespawn) 
            {
                SpawnManager.Instance.DeSpawnPrev();
                calledDespawn = true;
            }
            break;
        }
    }

    private void OnTriggerExit2D(Collider2D colInfo) 
    {
        switch (colInfo.name)
        {
            case DESPAWN:
            calledDespawn = false;
            break;
        }
    }
}

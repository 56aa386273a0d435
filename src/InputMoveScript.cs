/*
 * Moves a Rigidbody character: each Move call eases a local-space velocity toward walk or run
 * speed, and FixedUpdate applies it as a position step along the object's own axes. Update
 * raycasts downward to refresh grounded, and a Jump request, accepted only while grounded, becomes
 * one upward force on the next Update.
 */
using UnityEngine;

public class InputMoveScript : MonoBehaviour
{
    public enum MovementType { Walk, Run }

    public MovementType movementType;

    public float walkSpeed = 0.85f;
    public float runSpeed = 2f;
    public float jumpForce = 350;

    public bool grounded { get; private set; }
    public float distanceToGround = 1;
    public LayerMask groundedMask;

    bool jump;
    Vector3 moveAmount;
    Vector3 smoothMoveVelocity;

    Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    public void Jump()
    {
        if (grounded)
        {
            jump = true;
        }
    }

    public void Move(Vector3 direction)
    {
        float movingSpeed = movementType == MovementType.Walk ? walkSpeed : runSpeed;
        Vector3 targetMoveAmount = direction * movingSpeed;
        // Eases toward the target over about 0.1 s; running with direction (0,0,1) aims at 2
        // units/s forward.
        moveAmount = Vector3.SmoothDamp(moveAmount, targetMoveAmount, ref smoothMoveVelocity, 0.1f);
    }

    private void FixedUpdate()
    {
        Vector3 displacement = transform.TransformDirection(moveAmount) * Time.deltaTime;
        rb.MovePosition(rb.position + displacement);
    }

    // Update is called once per frame
    void Update()
    {
        // Grounded.
        Ray ray = new Ray(transform.position, -transform.up);
        RaycastHit hit;
        // The extra 0.1 lets the ray still reach ground slightly below distanceToGround.
        grounded = Physics.Raycast(ray, out hit, distanceToGround + 0.1f, groundedMask);

        // Jump.
        if (jump) {
            rb.AddForce(transform.up * jumpForce);
            jump = false;
        }
    }
}

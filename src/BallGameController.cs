/*
 * Runs a throw-and-return ball mini-game: once startPlayInBall fires, Update polls mouse input on
 * the ball and steers its flight every frame while playInBall is set. A click on the ball launches
 * it along an arc toward target. The first click after setup only arms it. An outside call to
 * BalInTarget parks the ball at positionInTarget and sets ballReturn; after waitTime it is thrown
 * back toward a random entry of returnedPositionPoints. ControllBall and FlyBall share the flags
 * ballStartFly, ballFly, ballReturn, inTarget and afterInit as one state machine, and each landing
 * puts the ball back at defaultPositionBall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class BallGameController : MonoBehaviour {
    /// <summary>
    /// Set by the first instance to run Start; later instances leave it unchanged.
    /// </summary>
    public static BallGameController inst;

    public GameObject ball;
    public GameObject target;
    public GameObject rawImage;
    public bool playInBall;
    public bool ballFly;
    private bool ballStartFly;
    private bool ballFlyToNornemex;
    public bool ballReturn;
    private bool afterInit;
    private bool inTarget;
    public bool ballHitInTarget;
    private float stopDistance;
    private Vector3 defaultPositionBall = new Vector3(-1.2f,-1.5f,-6.5f);
    private Vector3 positionInTarget = new Vector3(-0.307f,-1.229f,8.139f);
    private float waitTime = 0.5f;
    /// <summary>
    /// The full delay that waitTime is reset to after each countdown or landing.
    /// </summary>
    private float waitTimeTemp = 0.5f;
    public float speedBall = 5f;
    public AnimationController animator;
    private bool gameBallInit;
    private Rigidbody rigBodyBall;
    private Ball ballComponent;
    public Camera UICamera;
    public List<Vector3> returnedPositionPoints = new List<Vector3>();
    private Vector3 returnedPointChose = new Vector3();
    public UnityEvent startPlayInBall = new UnityEvent();
    public UnityEvent stopPlayInBall = new UnityEvent();

    void Start() {
        if(inst==null)
            inst = this;
        // Listeners are attached in Start, so invoking either event before then has no effect on
        // this controller.
        startPlayInBall.AddListener(PlayInBallInit);
        stopPlayInBall.AddListener(PlayInBallStoped);
        if (ball!=null)
            ballComponent = ball.GetComponent<Ball>();
    }

    void Update() {
        // ControllBall runs first, so a launch requested this frame by a click or by the return
        // timer is started by FlyBall in the same frame.
        if (playInBall) {
            ControllBall();
            FlyBall();
        }
    }

    void PlayInBallInit() {
        ball.SetActive(true);
        rawImage.SetActive(true);
        rigBodyBall = ball.GetComponent<Rigidbody>();
        rigBodyBall.isKinematic = true;
        // The negated, doubled target z; for example, a target at z = -4 gives 8.
        stopDistance = target.transform.position.z*-2;
        ball.transform.position = defaultPositionBall;
        ballComponent.rotate = false;
        playInBall = true;
        // Makes the first click on the ball after setup only prepare the rigidbody, without
        // launching it.
        afterInit = true;
        ballFly = false;
        ballReturn = false;
        inTarget = false;
        waitTime = waitTimeTemp;
        animator.PlayAnimationIdle();
    }

    void PlayInBallStoped() {
        ball.transform.position = defaultPositionBall;
        // Stops a pending IEBalInTarget so it cannot set ballReturn after the game has ended.
        StopAllCoroutines();
        rawImage.SetActive(false);
        ball.SetActive(false);
        playInBall = false;
        afterInit = false;
        animator.PlayAnimationIdle();
    }
    
    void ControllBall() {
        // Clicks are ignored while IEBalInTarget is parking the ball and once the ball is past
        // local z 6.
        if (!inTarget && Input.GetMouseButton(0)) {
            if (ball.transform.localPosition.z > 6)
                return;
            // An outbound flight cannot be interrupted, but a returning ball can be clicked, which
            // cancels the return and relaunches it at the target.
            if(ballFly && !ballReturn)
                return;
            Ray ray = UICamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {
                // Only a hit on an object named exactly Ball counts.
                if (hit.transform.name != "Ball")
                    return;
                rigBodyBall.useGravity = false;
                rigBodyBall.isKinematic = true;
                ballReturn = false;
                ballFly = false;
                waitTime = waitTimeTemp;
                rigBodyBall.isKinematic = false;
                if (afterInit) {
                    afterInit = false;
                    return;
                }
                ballStartFly = true;
                ballReturn = false;
            }
        }
        // Return countdown: with the default 0.5 s at 60 fps, the ball waits about 30 frames at
        // positionInTarget before it is thrown back.
        if (ballReturn && !ballFly) {
            if (waitTime > 0) {
                waitTime -= Time.deltaTime;
                return;
            } else {
                animator.EndAnimationBallGame();
                ballStartFly = true;
                // Random.Range on two ints excludes the upper bound, so any return point may be
                // picked; an empty list throws here.
                returnedPointChose = returnedPositionPoints[Random.Range(0, returnedPositionPoints.Count)];
            }
        }
    }

    void FlyBall() {
        // One-shot launch: enables physics and sets ballFly so that the per-frame steering below
        // takes over.
        if(ballStartFly) {
            rigBodyBall.useGravity = true;
            rigBodyBall.isKinematic = false;
            (target.transform.position - ball.transform.position).Normalize();
            ballStartFly = false;
            ballFly = true;
            ballComponent.rotate = true;
            ballComponent.RevertRotate();
        }

        if (ballFly) {
            if (!ballReturn && !inTarget) {
                // Velocity is reassigned every frame, so the ball homes on the target's current
                // position instead of following one ballistic launch.
                rigBodyBall.velocity = DirectionOfLaunchForArc(target.transform.position, ball.transform.position, 6f, false) * speedBall;
                if (ball.transform.position.z > stopDistance) {
                    rigBodyBall.useGravity = false;
                    rigBodyBall.isKinematic = true;
                    ballFly = false;
                    ball.transform.position = defaultPositionBall;
                    ballComponent.rotate = false;
                }
            }
            if (ballReturn) {
                // A new random speed between 5 and 8 is drawn on each frame of the return flight,
                // and it stays in speedBall for the next outbound throw.
                speedBall = Random.Range(5f, 8f);
                rigBodyBall.velocity = DirectionOfLaunchForArc(returnedPointChose, ball.transform.position, 6f, false) * speedBall;
                // Landing is detected when the ball passes the chosen point's z on the way back,
                // not when it reaches the point itself.
                if (ball.transform.position.z < returnedPointChose.z) {
                    rigBodyBall.useGravity = false;
                    rigBodyBall.isKinematic = true;
                    ballReturn = false;
                    ballFly = false;
                    waitTime = waitTimeTemp;
                    ball.transform.position = defaultPositionBall;
                    ballComponent.rotate = false;
                }
            }
        }
    }

    public void BalInTarget() {
        StartCoroutine(IEBalInTarget());
    }
    /// <summary>
    /// The 0.3 s delay lets PlayBallGame start before the ball is snapped into place; inTarget
    /// blocks clicks in the meantime.
    /// </summary>
    public IEnumerator IEBalInTarget() {
        inTarget = true;
        animator.PlayBallGame();
        yield return new WaitForSeconds(0.3f);
        ball.transform.localPosition = positionInTarget;
        rigBodyBall.useGravity = false;
        rigBodyBall.isKinematic = true;
        ballComponent.rotate = false;
        ballFly = false;
        ballReturn = true;
        inTarget = false;
    }

    /// <summary>
    /// Returns a unit direction, pitched up by the low-arc launch angle for startSpeed, which the
    /// caller scales by speedBall; mounted set to true would choose the high arc instead.
    /// </summary>
    static Vector3 DirectionOfLaunchForArc(Vector3 targetPos, Vector3 launcherPos, float startSpeed, bool mounted) {
        Vector3 diff = (targetPos - launcherPos);
        diff.y = 0;
        Quaternion rot = Quaternion.LookRotation(diff);
        // Rotating the offset into the horizontal look frame makes z the ground distance and y the
        // height difference.
        Vector3 targetReal = Quaternion.Inverse(rot) * (targetPos - launcherPos);
        targetReal.z = Mathf.Abs(targetReal.z);
        Debug.DrawRay(launcherPos, targetReal);
        ///w = sqrt( v^4 - g( gx^2 + 2yv^2 ) )
        ///θ = atan[(v^2 + w) / (gx)]
        float x = targetReal.z;
        float y = targetReal.y;
        float v = startSpeed;
        float angle;
        // For an unreachable target the root argument is negative and Mathf.Sqrt gives NaN, which
        // fails the test below and falls back to 45 degrees. For example, x = 2, y = 0, v = 6
        // gives sqrt(911.1) ≈ 30.18, then (36 − 30.18) / 19.62 ≈ 0.297, an angle of about 16.5
        // degrees.
        float sqrtValue = Mathf.Sqrt(v * v * v * v - 9.81f * (9.81f * (x * x) + 2 * y * (v * v)));
        if (sqrtValue > 0) {
            float bigBracket;
            if (mounted)
                bigBracket = v * v + sqrtValue;
            else bigBracket = v * v - sqrtValue;
            float bottomPart = 9.81f * x;
            float inAngle = bigBracket / bottomPart;
            float atan = Mathf.Atan(inAngle);
            angle = atan * Mathf.Rad2Deg;
        }
        else angle = 45;
        // Euler(-angle, 0, 0) tilts forward upward, and rot then turns that vector horizontally
        // toward the target.
        Vector3 vHorz = rot * Quaternion.Euler(-angle, 0, 0) * Vector3.forward;
        Debug.DrawRay(launcherPos, vHorz, Color.green);
        Debug.DrawRay(launcherPos, rot * Vector3.forward, Color.red);

        return vHorz;
    }
}

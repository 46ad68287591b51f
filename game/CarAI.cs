/*
 * Drives an AI car that wanders to random waypoints from the game manager, chases another active
 * car, or reverses when it is stalled against something. Update counts up a timer and picks a new
 * action when the timer runs out or the current action ends. It then sends steering, gas and brake
 * values through SendMessage to other components on the same object.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarAI : MonoBehaviour {

    public enum State {Idle, Chase, Reversing};
    public State state;

    public float maxSteer = 20;
    public float maxGas = 0.75f;
    public float minDistanceToWP = 25;
    public Vector2 actionTimerMinMax = new Vector2(5,10);
    float newSteer;

    float actionTimer;
    float actionTimerNew;

    GameManager game;
    Transform wp;
    Transform target;
    Rigidbody targetRigidbody;

    void Start () {
        game = GameManager.instance;
    }

    void Update () {

        actionTimer += Time.deltaTime;
        if (actionTimer >= actionTimerNew) {
            ChooseNextAction();
        }

        float newGas = 0;

        if (state == State.Idle){

            if (Vector3.Distance(transform.position, wp.position) < minDistanceToWP){
                ChooseNextAction();
            }
            else {
                CalcSteering(wp.position);
                newGas = 1;
            }

        }

        else if (state == State.Chase){

            if (target == null){
                ChooseNextAction();
            }
            else {
                // Aims at where the target will be one second ahead, its position plus its
                // velocity.
                CalcSteering(target.position + targetRigidbody.velocity);
                newGas = 1;
            }

        }

        else if (state == State.Reversing){
            newSteer = 0;
            newGas = -0.75f;
        }

        // CalcSteering can return up to twice maxSteer, so the clamp keeps the value within plus
        // or minus maxSteer.
        gameObject.SendMessage("SetSteering", Mathf.Clamp(newSteer, -maxSteer, maxSteer));
        gameObject.SendMessage("SetGas", newGas);
        gameObject.SendMessage("SetBrake", false);
    }

    public void Disable(){
        gameObject.SendMessage("DisableCarControl");
        game.DestroyedCar(gameObject);
        Destroy(this);
    }

    void ChooseNextAction(){
        actionTimer = 0;

        // A car is stalled when its speed is 1 or less and some collider other than its own lies
        // within 5 units ahead. It then reverses for 4 to 5 seconds.
        if (GetComponent<Rigidbody>().velocity.magnitude <= 1){
            foreach (RaycastHit hit in Physics.RaycastAll(transform.position, transform.forward, 5)){
                if (hit.collider.gameObject != gameObject){
                    state = State.Reversing;
                    actionTimerNew = Random.Range(4f,5f);
                    return;
                }
            }
        }

        // The integer Random.Range leaves out the upper bound, so only Idle or Chase are picked
        // here. Reversing comes only from the stall check above.
        state = (State)Random.Range(0,2);

        if (state == State.Idle){
            GetWP();
            // Idle runs for half the usual time, so a range of 5 to 10 gives 2.5 to 5 seconds.
            actionTimerNew = Random.Range(actionTimerMinMax.x, actionTimerMinMax.y)*0.5f;
        }
        else if (state == State.Chase){
            GetTarget();
            actionTimerNew = Random.Range(actionTimerMinMax.x, actionTimerMinMax.y);
        }

    }

    void GetWP(){
        wp = game.waypoints[Random.Range(0,game.waypoints.Length)];
    }

    void GetTarget(){
        target = null;
        List<Transform> closeCars = new List<Transform>(game.activeCars);
        // Removing itself means a car never picks itself as a target. With no other cars, the
        // target stays null and Update chooses again.
        closeCars.Remove(transform);

        if (closeCars.Count <= 0)
            return;

        target = closeCars[Random.Range(0,closeCars.Count)];
        targetRigidbody = target.gameObject.GetComponent<Rigidbody>();
    }

    void CalculateDamage(Vector3 vel1, Vector3 vel2){

    }

    void CalcSteering(Vector3 target){
        Vector3 relativePoint = transform.InverseTransformPoint(new Vector3(target.x, transform.position.y, target.z));
        // The sideways offset is divided by half the distance. A point 10 units away at 30 degrees
        // gives 5/5=1, which is 20 at the default setting.
        newSteer = maxSteer*(relativePoint.x/(relativePoint.magnitude*.5f));
    }

}

/*
 * Steers one fish each frame, using a queue of Step waypoints in `steps` whose first entry is the
 * current target. `StartAI` must run first: it places the fish, builds the first steps and sets
 * `ready`, and until then `Update` does nothing. After that, `Update` does one of three things. A
 * baby trails its mother. A fish with a partner heads for the partner's head. Any other fish
 * wanders: `Movement` advances through `steps`, and each removed step is replaced at the end by
 * `GenerateNextStep`. A layer-10 collider ahead makes `CheckInFrontOff` call `FindSolution`, which
 * rebuilds the queue around an automated detour step.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;
using System.Linq;
using System;

public class GameFishAI : MonoBehaviour
{
    /// <summary>
    /// Owning fish; supplies saved data, movement prefs, partner, pivot and animator to every
    /// method below.
    /// </summary>
    public GameFish fishMaster;
    [SerializeField]
    public Transform characterPivot;
    /// <summary>
    /// Eased toward `steps[0].targetSpeed` each frame; for babies it is also used directly as the
    /// position lerp factor.
    /// </summary>
    public float actualSpeed;
    float targetSpeed;
    float yDelta;
    public List<GameFood> foodSteps = new List<GameFood>();
    public NavMeshAgent navAgent;
    [SerializeField]
    public CharacterController motor;
    float timeSinceLastStep;
    /// <summary>
    /// Waypoint queue. Index 0 is the current target; `GenerateNextStep` appends, while `foodStep`
    /// and `FindSolution` insert at the front.
    /// </summary>
    public List<Step> steps;
    /// <summary>
    /// Obstacle last detoured around; `CheckInFrontOff` ignores hits on it so it cannot retrigger,
    /// and `NextStep` clears it once an automated step is passed.
    /// </summary>
    public GameObject solutedObstacle;
    int motherWorldID;
    bool ready;
    public float lastPivotY;
    public float deltaPivotY;
    /// <summary>
    /// Scales motor movement: 1 for ordinary steps, set by `Movement` from distance while the
    /// current step is food.
    /// </summary>
    private float speedMultipler = 1f;

    /// <summary>
    /// Iterates a copy because `RemoveStep` edits `steps`; `cont` false means no replacements are
    /// appended, and food steps survive since they are only removed when forced.
    /// </summary>
    public void CleanSteps()
    {
        Step[] _steps = steps.ToArray();
        foreach (var _step in _steps)
        {
            if (_step != null)
            {
                RemoveStep(_step, false);
            }
        }
    }

    /// <summary>
    /// Drops null entries from the front (destroyed Unity objects also compare equal to null) and
    /// recurses until a live step is at index 0; returns null whenever a partner is set.
    /// </summary>
    public Step targetStep()
    {
        if (fishMaster.worldPartner == null)
        {
            if (steps[0] != null)
            {
                return steps[0];
            }
            steps.RemoveAt(0);
            return targetStep();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Builds a step within the 2-unit box around the fish and puts it in front of the wander
    /// steps, returning it so the caller can configure it.
    /// </summary>
    public Step foodStep()
    {
        Step _step;
        _step = newStep(null, true);
        steps.Insert(0, _step);
        return _step;
    }

    public void StartAI()
    {
        gameObject.SetActive(true);
        transform.position = fishMaster.data.lastPosition;
        SkinnedMeshRenderer _smesh = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        _smesh.material.shader = GamePlay.world.fishShader;
        _smesh.receiveShadows = false;
        // Two steps are generated, one before and one after aiming the agent, so a second target
        // is already queued when the first is reached.
        GenerateNextStep();
        if (navAgent)
        {
            navAgent.SetDestination(targetStep().targetPosition);
            navAgent.speed = targetStep().targetSpeed;
        }
        GenerateNextStep();
        // A baby with a known mother starts at her position and rotation instead of its saved
        // position.
        if (!fishMaster.data.isGrown && fishMaster.data.motherID != -1)
        {
            Dev.Log("Nowe bobo");
            motherWorldID = GamePlay.world.fishWorldIDByID(fishMaster.data.motherID);
            if (motherWorldID != -1)
            {
                transform.position = GamePlay.world.fishes[motherWorldID].AI.transform.position + new Vector3(0f, 0f, 0f);
                transform.rotation = GamePlay.world.fishes[motherWorldID].AI.transform.rotation;
            }
        }
        // The controller is switched off while its size and centre are set, then switched back on.
        motor.enabled = false;
        motor.height = 0.02f;
		motor.radius = 0.05f;
        motor.stepOffset = 0.000000003f;
        motor.center = Vector3.zero;
        motor.enabled = true;
        // Set last so `Update` never runs on a half-initialised fish.
        ready = true;
    }

    public void GenerateFoods()
    {
        // The array index is the food id: for each id with a positive quantity, the matching food
        // definition is looked up and the world spawns that many.
        for (int i = 0; i < fishMaster.data.food_quantifies.Length; i++)
        {
            if (fishMaster.data.food_quantifies[i] > 0)
            {
                GamePlay.world.GenerateFood(fishMaster, Master.data.gameData.food.Find(x => x.id == i), fishMaster.data.food_quantifies[i]);
            }
        }
    }

    private void Update()
    {
        if (ready)
        {
            if (fishMaster.breeding)
            {
                Breeding();
            }
            // Babies never use the step queue for position; they follow a point behind the mother.
            if (!fishMaster.data.isGrown && fishMaster.data.motherID != -1)
            {
                UpdateSpeed();
                characterPivot.transform.position = transform.position;
                // The mother's place in the world list is looked up each frame, since the list
                // shrinks when a fish is sold; without her the fish stays where it is.
                motherWorldID = GamePlay.world.fishWorldIDByID(fishMaster.data.motherID);
                if(motherWorldID != -1) {
                    characterPivot.transform.LookAt(GamePlay.world.fishes[motherWorldID].AI.transform.position);
                } else {
                    Dev.LogError("Mother ID is bad");
                    return;
                }
                // The point lies 0.5 × (babyDistance + bodySize × precentage) behind the mother;
                // e.g. 0.5 × (1 + 2 × 0.5) = 1 unit. The lerp factor is not scaled by deltaTime,
                // and since Lerp clamps it, a speed of 1 or more snaps straight to the point.
                transform.position = Vector3.Lerp(
                    transform.position,
                    GamePlay.world.fishes[motherWorldID].AI.transform.position - 
                        GamePlay.world.fishes[motherWorldID].AI.transform.forward * 
                        0.5f * (GamePlay.world.fishes[motherWorldID].SpeciesGameDetails.babyDistance + 
                        GamePlay.world.fishes[motherWorldID].SpeciesGameDetails.bodySize * fishMaster.precentage),
                    actualSpeed
                );
                transform.rotation = Quaternion.Lerp(transform.rotation, characterPivot.transform.rotation, actualSpeed * 10f * Time.deltaTime);
            }
            else
            {
                if (fishMaster.worldPartner == null)
                {
                    Movement();
                    UpdateSpeed();
                    UpdateGraphic();
                    CheckInFrontOff();
                }
                else
                {
                    MoveToPartner();
                }
            }
        }
    }

    /// <summary>
    /// With an agent, the destination is refreshed to the partner's head every frame; otherwise
    /// speed and heading are steered by hand.
    /// </summary>
    private void MoveToPartner()
    {
        if (navAgent)
        {
            navAgent.destination = fishMaster.worldPartner.HeadPosition();
        } else {
            Vector3 targetVector = fishMaster.worldPartner.HeadPosition();
	        float distance = Vector3.Distance(transform.position, targetVector);
            // Inside the partner's body size, speed eases toward 0.1; beyond it the target grows
            // with distance, e.g. bodySize 0.5 at distance 4 gives 2.
            if(distance < fishMaster.worldPartner.data.speciesData.game.bodySize) {
                actualSpeed = Mathf.Lerp(
                    actualSpeed,
                    0.1f,
                    1f * Time.deltaTime
                );
            } else {
                actualSpeed = Mathf.Lerp(
                    actualSpeed,
                    fishMaster.worldPartner.data.speciesData.game.bodySize * distance,
                    1f * Time.deltaTime
                );
            }
	        characterPivot.transform.LookAt(targetVector);
            // Moves along last frame's heading, then turns to face the target for the next frame.
            motor.Move(transform.forward * actualSpeed * Time.deltaTime);
	        transform.LookAt(targetVector);
        }
    }

    /// <summary>
    /// Without an agent, the fish moves along its own forward while the pivot aims at the target;
    /// `UpdateGraphic` then turns the body toward the pivot, so the path curves onto the step.
    /// </summary>
    void Movement()
    {
        float distance;
        if (navAgent == null)
        {
            // Difference of quaternion y components, not an angle in degrees.
            deltaPivotY = characterPivot.transform.rotation.y - transform.rotation.y;
            Debug.DrawLine(transform.position, targetStep().targetPosition, Color.cyan, 0.1f);
            characterPivot.transform.position = transform.position;
            characterPivot.transform.LookAt(targetStep().targetPosition);
            motor.Move(transform.forward * actualSpeed * speedMultipler * Time.deltaTime);
            if (fishMaster.prefs.sinusoidal)
            {
                // Adds a pitch of up to ±0.5 degrees each frame, oscillating at a rate set by the
                // current speed.
                yDelta = Mathf.Sin(Time.time * actualSpeed) * 0.5f;
                transform.Rotate(new Vector3(yDelta, 0, 0));
            }
            distance = Vector3.Distance(
                transform.position,
                targetStep().targetPosition
            );
        }
        else
        {
            // With an agent, only horizontal distance counts, since the agent keeps the fish on
            // the navmesh.
            distance = Vector3.Distance(
                transform.position,
                new Vector3(targetStep().targetPosition.x, transform.position.y, targetStep().targetPosition.z)
            );
        }
        if (!steps[0].isFood)
        {
            speedMultipler = 1f;
            // Within 2.2 units the timer runs; the step is passed once closer than its own
            // `distance` (1 normally, 3 for detours) or after more than 4 seconds near it.
            if (distance < 2.2f)
            {
                timeSinceLastStep += Time.deltaTime;
                if (timeSinceLastStep > 4 || distance < steps[0].distance)
                {
                    NextStep();
                }
            }
        }
        else
        {
            // Food steps are never passed here; within 2 units the multiplier grows from 1 toward
            // 3 as the fish closes in, e.g. distance 0.5 gives 2.5.
            speedMultipler = distance > 2f ? 1f : Mathf.Abs(3 - distance);
        }
    }

    void NextStep()
    {
        if (steps[0].automated)
        {
            solutedObstacle = null;
        }
        // `cont` defaults to true, so a replacement step is appended and the queue length holds.
        RemoveStep(steps[0]);
        if (navAgent)
        {
            navAgent.SetDestination(targetStep().targetPosition);
            navAgent.speed = targetStep().targetSpeed;
        }
    }

    void Breeding()
    {
        if (fishMaster.worldPartner != null)
        {
            // Calls `Breed` on every frame the partner is closer than this fish's body size.
            if (Vector3.Distance(transform.position, fishMaster.worldPartner.AI.transform.position) < fishMaster.data.speciesData.game.bodySize)
            {
                fishMaster.Breed();
            }
        }
    }

    void UpdateSpeed()
    {
        actualSpeed = Mathf.Lerp(
            actualSpeed,
            steps[0].targetSpeed,
            1f * Time.deltaTime
        );
        // e.g. target 2, actual 1, ratio 1, multiplier 1 gives 1; a food multiplier of 3 adds 2
        // more.
        fishMaster.animator.speed = (steps[0].targetSpeed / (2f * actualSpeed)) * fishMaster.data.speciesData.game.animationSpeedRatio + (speedMultipler - 1);
    }
    void UpdateGraphic()
    {
        // The turn rate rises with both speed and the food multiplier, so a fish near food turns
        // faster.
        transform.rotation = Quaternion.Lerp(transform.rotation, characterPivot.transform.rotation, (actualSpeed + speedMultipler) * Time.deltaTime);
    }

    void GenerateNextStep()
    {
        if (steps.Count > 4)
        {
            Debug.Log("czmau sie tak dzieje? " + steps.Count);
        }
        steps.Add(newStep());
        // Resetting here restarts the 4-second give-up timer for whichever step is now current.
        timeSinceLastStep = 0;
    }

    /// <summary>
    /// Draws within root ± the maximum speed and redraws recursively until the value lies in [min,
    /// max].
    /// </summary>
    float RandomPositionInRadius(float root, float min, float max)
    {
        float x = UnityEngine.Random.Range(
            root - fishMaster.prefs.speed.maximum,
            root + fishMaster.prefs.speed.maximum
        );
        if (x > max)
        {
            return RandomPositionInRadius(root, min, max);
        }
        else if (x < min)
        {
            return RandomPositionInRadius(root, min, max);
        }
        else
        {
            return x;
        }
    }

    /// <summary>
    /// Returns the smaller of the two values; `min_limit` below returns the larger.
    /// </summary>
    public float max_limit(float val, float max)
    {
        if (val > max)
        {
            return max;
        }
        else
        {
            return val;
        }
    }

    public float min_limit(float val, float min)
    {
        if (val < min)
        {
            return min;
        }
        else
        {
            return val;
        }
    }

    /// <summary>
    /// Intersects the same box as `targetInRadius` with the fish's position ± 2 on every axis,
    /// keeping the new point close to the fish.
    /// </summary>
    Vector3 targetNear(Step step)
    {
        if (fishMaster.worldPivot != null)
        {
            float x = UnityEngine.Random.Range(
                min_limit(min_limit(fishMaster.worldPivot.position.x - fishMaster.prefs.spaceRadius.x, GamePlay.world.pivots[0].transform.position.x - GamePlay.world.limits.x), transform.position.x - 2f),
                max_limit(max_limit(fishMaster.worldPivot.position.x + fishMaster.prefs.spaceRadius.x, GamePlay.world.pivots[0].transform.position.x + GamePlay.world.limits.x), transform.position.x + 2f)
            );
            float y = UnityEngine.Random.Range(
                min_limit(min_limit(fishMaster.worldPivot.position.y - fishMaster.prefs.spaceRadius.y, GamePlay.world.pivots[0].transform.position.y - GamePlay.world.limits.y), transform.position.y - 2f),
                max_limit(max_limit(fishMaster.worldPivot.position.y + fishMaster.prefs.spaceRadius.y, GamePlay.world.pivots[0].transform.position.y + GamePlay.world.limits.y), transform.position.y + 2f)
            );
            float z = UnityEngine.Random.Range(
                min_limit(min_limit(fishMaster.worldPivot.position.z - fishMaster.prefs.spaceRadius.z, GamePlay.world.pivots[0].transform.position.z - GamePlay.world.limits.z), transform.position.z - 2f),
                max_limit(max_limit(fishMaster.worldPivot.position.z + fishMaster.prefs.spaceRadius.z, GamePlay.world.pivots[0].transform.position.z + GamePlay.world.limits.z), transform.position.z + 2f)
            );
            return new Vector3(x, y, z);
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Box of ± radius horizontally and ± radius/2 vertically; for food, radius 2 gives ±2 on x and
    /// z and ±1 on y.
    /// </summary>
    Vector3 targetNear(float radius)
    {
        float x = UnityEngine.Random.Range(
            transform.position.x - radius,
            transform.position.x + radius
        );
        float y = UnityEngine.Random.Range(
            transform.position.y - radius / 2,
            transform.position.y + radius / 2
        );
        float z = UnityEngine.Random.Range(
            transform.position.z - radius,
            transform.position.z + radius
        );
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Bounds are the overlap of the fish's own space box and the world limits box: fish pivot 0
    /// with radius 5 gives [-5,5], world pivot 0 with limits 3 gives [-3,3], result [-3,3].
    /// </summary>
    Vector3 targetInRadius()
    {
        if (fishMaster.worldPivot != null)
        {
            float x = UnityEngine.Random.Range(
                 min_limit(fishMaster.worldPivot.position.x - fishMaster.prefs.spaceRadius.x, GamePlay.world.pivots[0].transform.position.x - GamePlay.world.limits.x),
                 max_limit(fishMaster.worldPivot.position.x + fishMaster.prefs.spaceRadius.x, GamePlay.world.pivots[0].transform.position.x + GamePlay.world.limits.x)
                 );
            float y = UnityEngine.Random.Range(
                min_limit(fishMaster.worldPivot.position.y - fishMaster.prefs.spaceRadius.y, GamePlay.world.pivots[0].transform.position.y - GamePlay.world.limits.y),
                max_limit(fishMaster.worldPivot.position.y + fishMaster.prefs.spaceRadius.y, GamePlay.world.pivots[0].transform.position.y + GamePlay.world.limits.y)
                );
            float z = UnityEngine.Random.Range(
                min_limit(fishMaster.worldPivot.position.z - fishMaster.prefs.spaceRadius.z, GamePlay.world.pivots[0].transform.position.z - GamePlay.world.limits.z),
                max_limit(fishMaster.worldPivot.position.z + fishMaster.prefs.spaceRadius.z, GamePlay.world.pivots[0].transform.position.z + GamePlay.world.limits.z)
                );
            return new Vector3(x, y, z);
        }
        else
        {
            return Vector3.zero;
        }

    }

    /// <summary>
    /// Needs `solutedObstacle` set, which `CheckInFrontOff` does just before calling.
    /// </summary>
    void FindSolution()
    {
        Obstacle obstacle = solutedObstacle.GetComponent<Obstacle>();
        // The current target is read before `CleanSteps` empties the queue; axes flagged on the
        // obstacle are replaced with its solution position.
        float x = steps[0].targetPosition.x, y = steps[0].targetPosition.y, z = steps[0].targetPosition.z;
        if (obstacle != null)
        {
            if (obstacle.xSolution)
                x = obstacle.solutionPosition.x;
            if (obstacle.ySolution)
                y = obstacle.solutionPosition.y;
            if (obstacle.zSolution)
                z = obstacle.solutionPosition.z;
        }
        CleanSteps();
        Step step = newStep();
        // `newStep` already chose and navmesh-snapped a random position, but it is overwritten
        // here, so the detour point itself is not snapped.
        step.targetPosition = new Vector3(x, y, z);
        step.transform.position = step.targetPosition;
        step.distance = 3;
        step.fishAI = this;
        step.targetSpeed = UnityEngine.Random.Range(fishMaster.prefs.speed.minimum, fishMaster.prefs.speed.maximum);
        // Marks the step so `NextStep` clears `solutedObstacle` once it is passed.
        step.automated = true;
        steps.Insert(0, step);
        GenerateNextStep();
        Debug.DrawLine(transform.position, targetStep().targetPosition, Color.red, 0.1f);
        timeSinceLastStep = 0;
    }

    /// <summary>
    /// Food steps are kept unless `forced`; with `cont` a new step is still appended even when
    /// nothing was removed.
    /// </summary>
    public void RemoveStep(Step step, bool cont = true, bool forced = false)
    {
        if ((forced || !step.isFood))
        {
            if (step != null)
            {
                steps.Remove(step);
            }
            if (step.gameObject != null)
            {
                Destroy(step.gameObject);
            }
        }
        if (cont)
        {
            GenerateNextStep();
        }
    }

    Step newStep(Step closeStep = null, bool close = false)
    {
        // Each step is a scene object created from the gameplay step prefab, so it must be
        // destroyed when removed.
        Step step = (GameObject.Instantiate(GameMaster.gameplay.stepObject, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<Step>();
        // `close` gives a point near the fish; otherwise a point in the overlap box, or near
        // `closeStep` when one is given.
        if (!close)
        {
            if (closeStep == null)
            {
                step.targetPosition = targetInRadius();
            }
            else
            {
                step.targetPosition = targetNear(closeStep);
            }
        }
        else
        {
            step.targetPosition = targetNear(2f);
        }
        step.transform.position = step.targetPosition;
        step.distance = 1;
        step.fishAI = this;
        step.targetSpeed = UnityEngine.Random.Range(fishMaster.prefs.speed.minimum, fishMaster.prefs.speed.maximum);

        NavMeshHit hit;
        if (navAgent != null)
        {
            // With an agent, the target is snapped to the nearest navmesh point within 3 units; if
            // none is found it stays unsnapped. The marker transform keeps the unsnapped position.
            if (NavMesh.SamplePosition(step.targetPosition, out hit, 3f, NavMesh.AllAreas))
            {
                step.targetPosition = hit.position;
            }
        }
        return step;
    }

    void CheckInFrontOff()
    {
        RaycastHit hit;
        // The ray has no length limit, but only a first hit on layer 10, under 3 units away and
        // not already handled starts a detour.
        if (Physics.Raycast(
                transform.position,
                transform.forward,
                out hit
            ) && (
                hit.transform.gameObject.layer == 10 &&
                (solutedObstacle != hit.transform.gameObject) &&
                hit.distance < 3
            )
        )
        {
            solutedObstacle = hit.transform.gameObject;
            FindSolution();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Layer 15 colliders are treated as food; a fish only eats food assigned to it.
        if (other.gameObject.layer == 15)
        {
            GameFood food = other.gameObject.GetComponent<GameFood>();
            if (food.fish == fishMaster)
            {
                food.Eat();
            }
        }
    }
}

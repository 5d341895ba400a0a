/*
 * Shows a food sprite that faces the game camera and, each frame until eaten, drifts toward its
 * fish's AI transform. Assigning step flags the step as food and registers this object in the AI's
 * foodSteps. Eat undoes that registration, feeds and grows the fish, then destroys the object.
 */
using UnityEngine;

public class GameFood : MonoBehaviour {

    public SpriteRenderer spriteRender;
    public GameData.Food food;

    public GameFish fish;   
    private Step _step;

    public SphereCollider col;
    public Step step
    {
        get
        {
            return _step;
        }
        // fish must be set before step is assigned, because the setter reaches fish.AI.
        set
        {
            _step = value;
            value.isFood = true;            
            fish.AI.foodSteps.Add(this);
        }
    }


    public void SetFood(GameData.Food food)
    {
        this.food = food;
        spriteRender.sprite = food.sprite;
    }


    void Update()
    {
        if(step != null)
        {
            transform.LookAt(GameMaster.gameplay.gameCamera.camera.transform.position);
            step.targetPosition = Vector3.Lerp(step.targetPosition, fish.AI.transform.position,driftFactor);
            // driftFactor starts at 0, so the pull toward the fish starts near zero and grows by a
            // millionth per second.
            driftFactor += Time.deltaTime * 0.000001f;
            transform.position = step.targetPosition;
        }
        else
        {
            Debug.LogError("niby nas zjodł a jednak nii.");
        }
    }
    float driftFactor;
    public void Eat()
    {
       fish.data.happiness = 1;
        fish.data.food_quantifies[food.id] = 0;
        fish.AI.RemoveStep(step, true, true);
        fish.AI.foodSteps.Remove(this);
        fish.AI.transform.localScale = fish.AI.transform.localScale * Master.data.gameData.appConfig.feed_grow_size;
        Audio.instance.PlayClip(GameResources.SoundsResources.eat);
        Debug.Log("chrup");
        Destroy(gameObject);
        
    }
}

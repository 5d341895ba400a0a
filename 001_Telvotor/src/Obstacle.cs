using UnityEngine;

public class Obstacle : MonoBehaviour

{

    public bool xSolution, ySolution, zSolution, local;

    public Vector3 solutionPosition;

    public GameObject sphere;


    // Use this for initialization
    void Start()
    {
        // The local offset becomes a world position once, at Start. Later movement of the object
        // does not update it.
        if (local)
            solutionPosition += gameObject.transform.position;


    }

    // Update is called once per frame
    void Update()
    {
        Debug.DrawLine(gameObject.transform.position, solutionPosition, Color.green, 2);
    }

}

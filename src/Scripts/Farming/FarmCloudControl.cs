/*
 * Spawns clouds at random intervals: Start gathers spawn points (child transforms, or this
 * transform when there are none) and draws the first delay; Update counts it down and at zero
 * draws a new delay and spawns a random template at a random point, parented here and initialized
 * as a FarmCloud.
 */
using System.Collections.Generic;
using UnityEngine;

public class FarmCloudControl : MonoBehaviour
{
    public enum Direction
    {
        /// <summary>
        /// Used as a sign in the velocity; None gives clouds zero speed.
        /// </summary>
        None = 0, Left = -1, Right = 1
    };

    [SerializeField]
    private List<GameObject> cloudTemplates;
    [SerializeField]
    private Direction cloudMovementDirection;
    [SerializeField]
    private FloatRange cloudSpawnRate;
    [SerializeField]
    private FloatRange cloudMovementSpeedRange;
    [SerializeField]
    private FloatRange cloudLifeRange;

    private List<Transform> cloudSpawnPoints;
    private float nextCloudSpawn;

    void Start()
    {
        cloudSpawnPoints = new List<Transform>();
        if (transform.childCount == 0)
        {
            cloudSpawnPoints.Add(transform);
        }
        else
        {
            foreach (Transform child in transform)
            {
                cloudSpawnPoints.Add(child);
            }
        }
        assignNextCloudSpawnTime();
    }

    void Update()
    {
        nextCloudSpawn -= Time.deltaTime;
        // At most one cloud per frame; overshoot below zero is discarded because the delay is
        // reassigned, not added.
        if (nextCloudSpawn <= 0)
        {
            assignNextCloudSpawnTime();
            spawnCloud();
        }
    }

    private void spawnCloud(){
        GameObject cloud = Instantiate(getRandomCloudTemplate());
        cloud.transform.position = getRandomSpawnPoint();
        cloud.transform.parent = transform;
        if(cloud.GetComponent<FarmCloud>() == null)
        {
            cloud.AddComponent<FarmCloud>();
        }
        // Abs keeps only the speed's size and the direction sets its sign, e.g. Left with a drawn
        // -3 gives (-3, 0, 0).
        cloud.GetComponent<FarmCloud>().Initialize(cloudLifeRange.GetRandom(), (int) cloudMovementDirection *  Vector3.right * Mathf.Abs(cloudMovementSpeedRange.GetRandom()));
    }  

    private void assignNextCloudSpawnTime(){
        nextCloudSpawn = cloudSpawnRate.GetRandom();
    }

    private Vector3 getRandomSpawnPoint()
    {
        return cloudSpawnPoints[Random.Range(0, cloudSpawnPoints.Count)].transform.position;
    }

    private GameObject getRandomCloudTemplate()
    {
        return cloudTemplates[Random.Range(0, cloudTemplates.Count)];
    }
}

/*
 * Throws a burst of particles each time an object carrying a Human component reaches the assigned
 * waypoint. Each burst emits 2–4 particles, each with an upward speed of 2 and a random sideways
 * speed thrown against the human's x scale.
 */
using UnityEngine;

public class ParticleDropper : MonoBehaviour 
{
    public Waypoint activeWaypoint;
    public ParticleSystem particleSystem;

    void Start()
    {
        // This assignment replaces any callback the waypoint already had.
        activeWaypoint.reachWaypointCallback = EmitParticles;
    }

	// Update is called once per frame
	void Update () {
	
	}

    public void EmitParticles(GameObject humanObject)
    {
        Human target = humanObject.GetComponent<Human>();

        if (target != null)
        {
            ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();

            int amount = Random.Range(2, 5);
            for (int index = 0; index < amount; index++)
            {
                // Integer range gives 0–14, so with scale x of 1 the particle flies left at up to
                // 14.
                emitParams.velocity = new Vector3(-target.transform.localScale.x * Random.Range(0, 15), 2);
                particleSystem.Emit(emitParams, 1);
            }
        }
    }
}

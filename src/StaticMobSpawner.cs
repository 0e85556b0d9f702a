/*
 * Populates the scene at start with randomly placed pack animals and customers, and each success
 * lowers the chance of the next.
 */
using UnityEngine;

public class StaticMobSpawner : MonoBehaviour {
    public GameObject[] humanPositions;
    public GameObject[] packAnimalOrHumanPositions;

    public int humanSpawnChance = 100;
    public int humanChanceDiminish =10;

    public int animalChance = 80;
    public int animalChanceDiminish = 20;
    // Start is called before the first frame update
    void Start() {
        // For each mixed spot, a roll of 0–99 below animalChance spawns a pack animal; otherwise,
        // a roll below humanSpawnChance spawns a customer. With the defaults of 80 and 20, the
        // animal odds run 80%, 60%, 40% and so on, dropping with each success.
        for (int i = 0; i < packAnimalOrHumanPositions.Length; i++) {
            int roll = Random.Range(0, 100);
            bool animalSpawned = false;
            if (roll<animalChance) {
                var packAnimal = LocalMapScene.instance.crewRenderer.CreatePackAnimal(packAnimalOrHumanPositions[i].transform.position);
                // A coin flip mirrors the animal horizontally.
                if (Random.Range(0, 2) == 0)
                    packAnimal.transform.localScale = Vector3.one;
                else packAnimal.transform.localScale = new Vector3(-1f, 1f);
                animalSpawned = true;
                animalChance -= animalChanceDiminish;
            }
            else if(roll<humanSpawnChance && !animalSpawned) {

                LocalMapScene.instance.crewRenderer.CreateCustomer(null, packAnimalOrHumanPositions[i].transform.position, null);
                humanSpawnChance -= humanChanceDiminish;
            }
        }
       // Human-only spots use whatever humanSpawnChance the first loop left.
       for(int i = 0; i < humanPositions.Length; i++) {
            int roll = Random.Range(0, 100);
            if (roll < humanSpawnChance) {
                LocalMapScene.instance.crewRenderer.CreateCustomer(null, humanPositions[i].transform.position, null);
                humanSpawnChance -= humanChanceDiminish;
            }
        }

    }
}

/*
 * Gives static access to the scene's particle effects. Awake stores the instance, and the static
 * methods use its prefabs and its shared pop system; they do nothing until an instance has woken.
 * A poof is a spawned object whose scale and simulation speed are set per call, with an optional
 * shockwave. A pop emits a burst into one existing particle system around a fruit.
 */
using UnityEngine;

public class ParticleSystemManager : MonoBehaviour
{
    private static ParticleSystemManager instance;

    [SerializeField]
    private GameObject particlePoofPrefab;

    [SerializeField]
    private GameObject particleShockwavePrefab;

    [SerializeField]
    private ParticleSystem popParticleSystems;

    private void Awake() 
    {
        instance = this;
    }

    public static void CreatPoofParticles(Vector3 position, float size, float speed = 1f, bool shockwave = false)
    {
        if (instance == null) 
        {
            return;
        }

        GameObject newPoof = Instantiate(instance.particlePoofPrefab, position, Quaternion.identity);
        newPoof.transform.localScale = Vector3.one * size;
        ParticleSystem.MainModule particleMain = newPoof.GetComponent<ParticleSystem>().main;
        particleMain.simulationSpeed = speed;

        if (shockwave)
        {
            GameObject newShockwave = Instantiate(instance.particleShockwavePrefab, position, Quaternion.identity);
            newShockwave.transform.localScale = Vector3.one * size;
        }
    }

    public static void CreatePopParticles(Fruit fruit)
    {
        if (instance == null)
        {
            return;
        }

        if (instance.popParticleSystems != null && fruit != null)
        {
            var emitParams = new ParticleSystem.EmitParams();
            // Twenty particles per pop, each on a random angle and placed 0.8 times the fruit's
            // scale from its centre, so a scale of 2 puts them 1.6 units out.
            for (int i = 0; i < 20; i++)
            {
                Vector3 randomDirection = Quaternion.Euler(0f, 0f, Random.value * 360f) * Vector2.up;

                emitParams.position = fruit.transform.position + randomDirection * fruit.transform.localScale.x * 0.8f;
                // Uses the integer Range overload, so speeds are whole numbers from 0 to 9.
                emitParams.velocity = randomDirection * Random.Range(0, 10);
                emitParams.startColor = fruit.particleColor * Random.Range(0.9f, 1.1f);
                emitParams.startSize = Random.Range (0.05f, 0.2f);

                instance.popParticleSystems.Emit(emitParams, 1);
            }
        }
    }
}

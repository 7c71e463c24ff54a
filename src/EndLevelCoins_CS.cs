/*
 * Builds and launches the end-of-level coin fireworks. InstantiateEndLevelCoinsRoutine creates
 * inactive groups cloned from the disabled spawnTemplate, fills them with inactive coins outside
 * boss rush and clears isIstantiating when done. EnableEndLevelCoinsRoutine waits for that flag,
 * then flies each queued group from the top centre to a random point, where Explode plays its
 * effect and SpawnCoins reveals the coins. It ends by asking the level controller to change level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class EndLevelCoins_CS : MonoBehaviour
{
    [SerializeField] private ParticleSystem _explosion;
    public GameObject coins;
    public GameObject spawnTemplate;

    private Stack<GameObject> endLevelCoins = new Stack<GameObject>();
    private Queue<GameObject> spawns = new Queue<GameObject>();

    private bool isIstantiating = true;

    private void Awake()
    {
        // Clones of the deactivated template start inactive, so groups stay hidden until they are
        // launched.
        spawnTemplate.SetActive(false);
    }

    public void InstantiateEndLevelCoins(GameObject[] coins)
    {
        // Set before the coroutine starts so an EnableCoins call in the same frame already waits.
        isIstantiating = true;
        StartCoroutine("InstantiateEndLevelCoinsRoutine", coins);
    }

    public IEnumerator InstantiateEndLevelCoinsRoutine(GameObject[] coins)
    {
        if (!GameController_CS.Instance.IsBossRush)
        { 
            int actualLevel = InGameLevelController_CS.Instance.ActualLevel;
            // Four coins per level, capped at 120; level 7 gives 28 coins, which the i % 15 check
            // splits into groups of 15 and 13.
            int coinsNumber = Mathf.Clamp( 4 * actualLevel, 0, 120);
            
            GameObject parent = null; 

            for (int i = 0; i < coinsNumber; i++)
            {
                // The first iteration always creates a group, so parent is set before any coin is
                // attached; the 0.1-second pause per group spreads the work over frames.
                if ((i%15) == 0)
                {
                    parent = Instantiate(spawnTemplate);
                    parent.transform.SetParent(transform);
                    parent.transform.localPosition = Vector3.zero;
                    spawns.Enqueue(parent);
                    yield return new WaitForSeconds(.1f);
                }
                GameObject aCoin = Instantiate(coins[UnityEngine.Random.Range(0, coins.Length)]);

                aCoin.transform.SetParent(parent.transform);
                aCoin.transform.localPosition = Vector3.zero;
                aCoin.SetActive(false);
                aCoin.GetComponent<Coin_CS>().SetDontDestroy(true);
            }
        }
        else
        {
            // Boss rush gets 12 groups with no coins.
            for (int i = 0; i < 12; i++)
            {
                GameObject parent = Instantiate(spawnTemplate);
                parent.transform.SetParent(transform);
                parent.transform.localPosition = Vector3.zero;
                spawns.Enqueue(parent);
            }
        }

        isIstantiating = false;
        
        yield return null;
    }

    public void EnableCoins(Vector3 position)
    {
        StartCoroutine("EnableEndLevelCoinsRoutine", position);
    }

    private IEnumerator EnableEndLevelCoinsRoutine(Vector3 position)
    {
        // Taken before waiting for instantiation, so the elapsed time checked below includes that
        // wait.
        var timestamp = Time.time;

        yield return new WaitWhile(() => isIstantiating);

        WaitForSeconds delay = new WaitForSeconds(.4f);
        Camera camera = Camera.main;

        Vector3 center = camera.ViewportToWorldPoint(new Vector3(.5f, .75f, -camera.transform.position.z));
        _explosion.transform.position = center;
        _explosion.Play();
        

        // Groups stay in the queue; each launches half a second after the last and eases in over
        // 0.6 seconds before Explode.
        foreach (GameObject g in spawns)
        {
            g.transform.position = center;
            g.SetActive(true);

            Vector3 pos = camera.ViewportToWorldPoint(new Vector3(UnityEngine.Random.Range(.15f, .85f), UnityEngine.Random.Range(.5f, .85f), -camera.transform.position.z));
            g.GetComponent<ParticleSystem>().Play();
            g.transform.GetChild(0).GetComponentInChildren<ParticleSystem>().Stop();
            g.transform.DOMove(pos, .6f).OnComplete(()=>Explode(g)).SetEase(Ease.InQuint);
            yield return new WaitForSeconds(.5f);
        }
        _explosion.Stop();

        // Eight groups take at least 4 seconds to launch, so they get the shorter 2-second wait;
        // quick launches wait 3.5.
        if (Time.time - timestamp > 2f)
            yield return new WaitForSeconds(2f);
        else
            yield return new WaitForSeconds(3.5f);

        // The level controller may already be gone when this delayed step runs.
        if (InGameLevelController_CS.Instance != null)
            InGameLevelController_CS.Instance.ChangeLevel();
    }

    private void Explode(GameObject spawn)
    {
        spawn.GetComponentInChildren<ParticleSystem>().Play();
        SFXManagerVeltenor_CS.Instance.Fireworks();
        StartCoroutine(SpawnCoins(spawn));
    }

    private IEnumerator SpawnCoins(GameObject spawn)
    {
        // Coins appear 0.2 seconds after the group's burst starts.
        yield return new WaitForSeconds(.2f);
        foreach (Transform c in spawn.transform)
        {
            c.gameObject.SetActive(true);
        }
    }
}

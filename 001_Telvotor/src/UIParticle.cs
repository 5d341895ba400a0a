/*
 * Spawns copies of elementRect as a burst of particles that stand for count, then animates them
 * until the object destroys itself. Start calls Generate once: amounts splits count into decimal
 * groups, each group spawns at a larger scale, and DestroyMe is scheduled. Update either floats
 * particles upward while fading them (down false) or moves each along a delayed parabola (down
 * true). The generated counter, elements and elementsImage are shared between the spawning and
 * animation code.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIParticle : MonoBehaviour
{
    public RectTransform Rect;
    [SerializeField]
    private RectTransform elementRect;
    [SerializeField]
    private float speed;
    [SerializeField]
    public int count;

    public int counted;
    public RectTransform[] elements;
    public Image[] elementsImage;
    public float time;
    public bool down;
    /// <summary>
    /// Total particles across all groups, accumulated by amounts and used to size the arrays.
    /// </summary>
    private int particlesCount;
    /// <summary>
    /// Holds the count of the group spawned last, which Update uses for every particle's rise
    /// speed.
    /// </summary>
    private int groupSize;
    private int generated;

    private void Start()
    {
        time = 0;
        counted = 0;

        Generate();
    }

    /// <summary>
    /// Counts how many of each power of ten fit, from 10^4 down, storing ones in res[0] up to
    /// ten-thousands in res[4]. For 1234 that is 1 thousand, 2 hundreds, 3 tens and 4 ones, ten
    /// particles in all. A count of 0 leaves every slot at 0.
    /// </summary>
    private int[] amounts (int amount)
    {
        if (amount == 1)
        {
            particlesCount = 1;
            return new int[1] { 1};
        }
        int[] res = new int[5];

        int lefBuild = amount;
        int posA = 4;
        while (lefBuild > 1)
        {
            Debug.Log(posA);


            if (posA == -1)
                Debug.Log(lefBuild);

            int maxInA = (int)Mathf.Pow(10, posA);

            if (lefBuild > maxInA)
            {
                int canBuildA = (int)Mathf.Floor((float)lefBuild / (float)maxInA);

                res[posA] += canBuildA;

                particlesCount += canBuildA;

                lefBuild -= canBuildA * maxInA;


                posA--;
            }
            else
            {
                posA--;
            }
        }

        return res;
    }

    private void Generate()
    {
        int[] res = amounts(count);

        elements = new RectTransform[particlesCount];
        elementsImage = new Image[particlesCount];

        float size = 1.0f;

        // Slots run from ones upward, so the scale is 1.0 for ones, 1.4 for tens, 1.8 for
        // hundreds, and so on.
        foreach(var heartsInSlot in res)
        {
            GenerateHearts(heartsInSlot, size);
            size += 0.4f;
        }


        // Lifetime grows with count: a count of 1000 lives 18 seconds.
        Invoke("DestroyMe", 3.00f + (count) * 0.015f);
    }

    void GenerateHearts(int heartsInGroup, float size)
    {
        groupSize = heartsInGroup;

        int xRandom = heartsInGroup / 10;

        int startFrom = generated;


        for (int i = 0; i < heartsInGroup; i++)
        {
            int randomX = 0;

            if(!down)
            {
                // Integer Random.Range excludes its maximum, and larger groups widen the spread by
                // one unit per ten particles.
                randomX = Random.Range(-200 - groupSize / 10 , 200 + groupSize / 10);
            }

            RectTransform rectTransform = Instantiate(elementRect.gameObject, elementRect.transform.position + new Vector3(randomX, Random.Range(-10.0f, 10.0f), Random.Range(-10, 10)), Quaternion.identity).GetComponent<RectTransform>();
            rectTransform.SetParent(transform);

            rectTransform.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f) * size;

            elementsImage[startFrom] = rectTransform.GetComponent<Image>();
            // Spawned fully transparent; Update fades them in.
            elementsImage[startFrom].color = new Color(255, 255, 255, 0);
            elements[startFrom] = rectTransform;

            rectTransform.gameObject.SetActive(true);

            // Increments the shared counter and uses it as the next free slot, so indices continue
            // across groups.
            startFrom = generated += 1;
        }
    }

    private void DestroyMe()
    {
        Debug.Log("bye");
        Destroy(gameObject);
    }
    private void Update()
    {
        time += Time.deltaTime;


        if (!down)
        {
            for (int i = 0; i < generated; i++)
            {
                if (elementsImage[i].gameObject.activeSelf)
                {
                    // Above 60 a particle loses 0.85 alpha per second and is deactivated below
                    // 0.01. Below 60 it lerps toward opaque.
                    if (elements[i].anchoredPosition3D.y > 60)
                    {
                        elementsImage[i].color = elementsImage[i].color - new Color(0, 0, 0, 0.85f) * Time.deltaTime;
                        if (elementsImage[i].color.a < 0.01f)
                        {
                            elementsImage[i].gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        elementsImage[i].color = Color.Lerp(elementsImage[i].color, new Color(255, 255, 255, 1), 10f * Time.deltaTime);
                    }

                    elements[i].localScale += new Vector3(0.01f, 0.01f, 0.01f) * Time.deltaTime;
                    // Rises 100 + groupSize/10 units per second and drifts outward by a tenth of
                    // its x per second, so particles spread from the centre.
                    elements[i].anchoredPosition3D += new Vector3((elements[i].anchoredPosition3D.x * 0.1f), (100 + groupSize / 10), 0) * Time.deltaTime;

                }
            }

        }
        else
        {
            for (int i = 0; i < generated; i++)
            {

                // Each particle starts 0.01 s after the one before it.
                float quick = time - i * 0.01f;

                // A parabola in quick: after scaling by 100, it is -200 at 0, peaks at 200 at 1,
                // and returns to -200 at 2.
                float y = -Mathf.Pow(2.0f * quick - 2, 2) + 2.0f;

                // The random z from spawning sets the sideways drift, 20 units per second for each
                // unit of z.
                elements[i].localPosition = new Vector3(elements[i].localPosition.z * quick * 20, y * 100, elements[i].localPosition.z);

                // Lerp clamps its factor to 0..1, and here the factor is 0 at quick 0 and reaches
                // 1 near quick 0.28. Each particle is therefore opaque within about 0.28 s of its
                // start.
                elementsImage[i].color = Color.Lerp(new Color(255, 255, 255, 0), new Color(255, 255, 255, 1), (-Mathf.Pow(2.1f * quick - 2, 2) + 4.0f) / 2);

            }
        }
    }
}

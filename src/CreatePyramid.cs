/*
 * Stacks copies of prefab into a stepped pyramid at start. Each layer is a square grid one block
 * narrower than the layer below it, starting at size by size. Blocks are spaced by the prefab's
 * box collider size plus gap. Each layer rises one cell and shifts half a cell in x and z so that
 * it sits centered on the layer below. With size 16 this builds 16 layers and 1496 blocks.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class CreatePyramid : MonoBehaviour {

    public GameObject prefab;

    public int size = 16;
    public float gap = 0.1f;

    // Use this for initialization
    void Start()
    {
        float sx = prefab.GetComponent<BoxCollider>().size.x + gap;
        float sy = prefab.GetComponent<BoxCollider>().size.y + gap;
        float sz = prefab.GetComponent<BoxCollider>().size.z + gap;

        int countH = size;
        int countY = 0;
        while (countH > 0)
        {
            for (int i = 0; i < countH; i++)
            {
                for (int j = 0; j < countH; j++)
                {
                    Instantiate(prefab, transform.position + new Vector3(countY * sx * 0.5f + i * sx, countY * sy, countY * sz * 0.5f + j * sz), Quaternion.identity);
                }

            }
            countH--;
            countY++;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}

/*
 * Inspector-set data for one car: colors, prices, an ID and four handling ratings.
 */
using UnityEngine;

public class CarStats : MonoBehaviour
{
    public GameObject[] Colors;
    
    public int[] Prices;

    public int ID;
    public int Weight;
    public int Speed;
    public int Steering;
    public int Brakes;
}

/*
 * Reads the selected bus from PlayerData as "bus_color" and activates only that entry of Busses.
 * It then hands that bus to MainGame as the player and to CameraRotateAround as its orbit target.
 * Instance gives other code access to this object.
 */
using UnityEngine;

public class CarSwitcher : MonoBehaviour {

    public GameObject[] Busses;

    public static CarSwitcher Instance;

    public int BusNum = 0;
    public int Color = 0;

    public int overrideBus = -1;

    public void ActivateSounds()
    {
        // Passing true includes inactive children, so every audio source under the bus is enabled,
        // and each starts at volume 0.
        var s = Busses[BusNum].transform.GetComponentsInChildren<AudioSource>(true);
        foreach (var a in s)
        {
            a.enabled = true;
            a.volume = 0;
        }
    }

	void Start () {
        Instance = this;
        string[] selected = PlayerData.GetSelectedBus().Split(new string[]{"_"}, System.StringSplitOptions.None);
        
        BusNum = int.Parse(selected[0]);
        
        Color = int.Parse(selected[1]);


        // When overrideBus is not -1 it replaces the saved bus index; Color still comes from the
        // saved string.
        if (overrideBus != -1)
        {
            BusNum = overrideBus;
        }

        int busIndex = BusNum;


        for (int i = 0; i < Busses.Length; i++)
        {
            Busses[i].gameObject.SetActive(i == busIndex);
        }

        FindObjectOfType<MainGame>().SetPlayer(Busses[busIndex].GetComponent<Bus>());

        FindObjectOfType<CameraRotateAround>().around = Busses[busIndex].transform;

	}

    void Update () {

    }
}

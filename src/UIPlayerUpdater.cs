/*
 * Each frame, shows the pill counts of the object named "Player" plus this object's name plus
 * "(Clone)"; label A shows the second item, B the first and X the third.
 */
using TMPro;
using UnityEngine;

public class UIPlayerUpdater : MonoBehaviour
{

    public TMP_Text A;
    public TMP_Text B;
    public TMP_Text X;

    PlayerStats stats;

    // Update is called once per frame
    void Update()
    {
        A.text = "A:" + stats.PillStorage.Item2;
        B.text = "B:" + stats.PillStorage.Item1;
        X.text = "X:" + stats.PillStorage.Item3;
    }

    private void Awake()
    {
        GameObject obj = GameObject.Find("Player" + gameObject.name + "(Clone)");
        stats = obj?.GetComponent<PlayerStats>();
    }
}

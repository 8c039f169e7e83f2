using UnityEngine;

public class Economy : MonoBehaviour
{
    public int Money;
    public int Rent;
    public GameObject RentDay;

    public void NightCycle()
    {
        // The rent notice shows on rent day, so its night pays the rent.
        if (RentDay.activeSelf)
        {
            Money = Money - Rent;
        }
    }
}

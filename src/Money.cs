/*
 * Keeps the coin balance in PlayerPrefs under "Money". It refreshes the on-screen text through
 * UI_Objects at start and after every change.
 */
using UnityEngine;

public class Money : MonoBehaviour
{
    private UI_Objects _UI_Objects;
    private void Awake()
    {
        if(GetComponent<UI_Objects>() != null)
        {
            _UI_Objects = GetComponent<UI_Objects>();
        }
    }
    private void Start()
    {
        _UI_Objects.UpdateMoneyText(GetMoney() + "c");
    }
    public void SetMoney(int money)
    {
        PlayerPrefs.SetInt("Money", money);
        _UI_Objects.UpdateMoneyText(GetMoney() + "c");
    }
    public int GetMoney()
    {
        return PlayerPrefs.GetInt("Money");
    }
}

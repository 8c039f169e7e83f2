/*
 * Runs a three-phase cycle of day, market and night, advanced by interacting near the door, and
 * tints the directional light for each phase. Passing night moves to the next weekday and updates
 * the day label. It also shows the rent notice on Sunday and the weather object only on Wednesday.
 * Entering night starts enemy spawning, the economy's night step and the night song, once per
 * night.
 */
using UnityEngine;
using TMPro;

public class Time_Controller : MonoBehaviour
{
    public int Time_Phase;
    public int Total_Time;
    public GameObject crop;
    public GameObject Door;
    private Player_Controller player_Controller;
    public GameObject Player;
    public GameObject Weather;
    /// <summary>
    /// Last frame's interact value, so a phase is counted only on the frame the flag turns on, even
    /// though it stays true for several frames.
    /// </summary>
    private bool interact_Check;
    public Material stage_1;
    public Material stage_2;
    public Material stage_3;
    public Music_Controler music_controler;
    public GameObject MenuManager;
    /// <summary>
    /// Guards the one-time night setup; it is cleared whenever phase 1 runs.
    /// </summary>
    private bool NightStarted;
    public Enemy_Spawner enemy_spawner;

    // Day counting
    public string current_day;
    private string[] daysOfWeek = { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };
    private int dayIndex;
    public GameObject DayText;
    public GameObject RentDay;


    void Start()
    {
        Application.targetFrameRate = 60;
        current_day = daysOfWeek[0];
        Time_Phase = 1;
        player_Controller = Player.GetComponent<Player_Controller>();
    }

    void Update()
    {
        // One press at the door moves one phase on.
        if (player_Controller.interact && !interact_Check && Vector3.Distance(Player.transform.position, Door.transform.position) <= 2)
        {
            Time_Phase++;
        }
        interact_Check = player_Controller.interact;

        // Phase 4 means night was passed; the phase is reset to 1 in this same frame, so the day
        // branch below runs at once.
        if (Time_Phase >= 4)
        {
            dayIndex++;  // Increment the day.
            // dayIndex cycles 0 to 6, Monday to Sunday.
            if (dayIndex > 6)
            {
                dayIndex = 0;  // Wrap around if we're at the end of the week.
            }
            // Weather is cleared on each new day and turned back on only for Wednesday.
            Weather.SetActive(false);
            current_day = daysOfWeek[dayIndex];  // Update current_day.
            DayText.GetComponent<TextMeshProUGUI>().text = current_day;
            if (current_day == daysOfWeek[6])
            {
                RentDay.SetActive(true);
            }
            else
            {
                RentDay.SetActive(false);
            }

            if (current_day == daysOfWeek[2])
            {
                Weather.SetActive(true);
            }
            Debug.Log(current_day);
            Time_Phase = 1;
            music_controler.song_choice = 0;
            Debug.Log(Total_Time);
        }

        if (Time_Phase == 1)
        {
            Debug.Log(" Day");
            NightStarted = false;
            Change_Light(1, 0.92f, 0.55f);
        }
        if (Time_Phase == 2)
        {
            Debug.Log("market");
            Change_Light(0.7f, 0.72f, 0.3f);
        }
        if (Time_Phase == 3)
        {
            Debug.Log("night");
            if (!NightStarted)
            {
                enemy_spawner.night = true;
                MenuManager.GetComponent<Economy>().NightCycle();
                music_controler.song_choice = 2;
                NightStarted = true;
            }
            Change_Light(0.2f, 0.2f, 0.2f);
        }
    }

    private void Change_Light(float R, float G, float B)
    {
        // Looks the light up by object name on every call, which Update makes each frame, so the
        // scene needs an object named Directional Light with a Light component.
        Light lightComponent = GameObject.Find("Directional Light").GetComponent<Light>();

        lightComponent.color = new Color(R, G, B);
    }
}

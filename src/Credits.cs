/*
 * Runs a credits sequence: StartSequence enables the trigger and starts the replicator. Each Scan
 * plays a sound, flashes the light, adds a random amount to a running total and shows the next
 * credit line. The fifth scan returns to the main menu and resets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Credits : MonoBehaviour {
    public UI_MainMenu ui;
    public Light scanLight;
    public AudioSource audio;
    public Replicator repli;
    public Trigger trigger;
    public Text credit;
    public Text money;

    private float total;
    private int line = 1;

    public void StartSequence() {
        trigger.active = true;
        repli.StartSpawning();
    }

    public void ResetSequence() {
        trigger.active = false;
        repli.StopSpawning();
        // Invoke finds ResetText by its name, so renaming that method breaks the reset.
        Invoke("ResetText", 0.5f);
    }

    public void ResetText() {
        line = 1;
        total = 0;
        credit.text = "A Brightfield Games Production";
        money.text = total.ToString("F2");
    }

    public void Scan() {
        audio.Play();
        StartCoroutine(FlashLight());
        // The float overload gives a value from 0.5 to 5.
        total += Random.Range(0.5f, 5);
        DisplayCredit();
        // Incremented after display, so the first scan shows case 1.
        line++;
    }

    public IEnumerator FlashLight() {
        scanLight.enabled = true;
        yield return new WaitForSeconds(0.1f);
        scanLight.enabled = false;
    }

    private void DisplayCredit() {
        switch (line) {
            case 1:
                credit.text = "Made by:\nJane Doe\n(~‾▿‾)~";
                break;

            case 2:
                credit.text = "Music:\nAlex Rowan & Sam Ellery - Tides";
                break;

            case 3:
                credit.text = "Cloudy-Sky:\nRobin Marsh";
                break;

            case 4:
                credit.text = "FIN";
                break;

            // Reached on the fifth scan, when line is 5.
            default:
                ui.MainMenu();
                ResetSequence();
                break;
        }
        // F2 keeps two decimals, so 3.4 shows as "3.40".
        money.text = total.ToString("F2");
    }

}

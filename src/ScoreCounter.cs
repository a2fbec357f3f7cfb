using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ScoreCounter : MonoBehaviour
{
    // core inventory
    Inventory inventory;
    //speed of displayed number incremantation
    public float incDelay = 0.01f;
    //displayed score
    int DisplayedScore;
    // time counter
    float timer = 0;
    // our text
    Text _text;

    void Awake()
    {
        // get text component
        _text = GetComponent<Text>();
        inventory = GameObject.FindObjectOfType<Inventory>();
        // The counter starts at the current money so it does not count up from zero on load.
        DisplayedScore = inventory.Money;
        _text.text = DisplayedScore.ToString("$0000000000");
    }
    // update money
    void Update()
    {
        //accsumulator of displayed number
        int sum = 1;
        // just reduce if statement
        int delta = inventory.Money - DisplayedScore;
        //sign (+ or - money)
        int sign = Math.Sign(delta);
        // 100 money, 10 sum
        if (Math.Abs(delta) > 100) sum += 10;
        // 1.000 money, 100 sum
        if (Math.Abs(delta) > 1000) sum += 100;
        // 10.000 money, 1000 sum
        if (Math.Abs(delta) > 10000) sum += 1000;

        if (inventory.Money != DisplayedScore)
        {
            // Unscaled time keeps the counter moving while the game is paused.
            timer += Time.unscaledDeltaTime;
            // update this information every 'incDelay' seconds
            if (timer > incDelay)
            {
                timer = 0;
                // With the default delay this adds one step about every 0.01 seconds in the
                // direction of the gap.
                DisplayedScore += sum * sign;
            }
            //update visualization of score (text) every frame
            _text.text = DisplayedScore.ToString("$0000000000");
        }
    }
    // reset the score (ie: if escape is pressed in game-play)
    public void Reset()
    {
        // Jumps straight to the real amount, skipping the count animation.
        DisplayedScore = inventory.Money;
        // reset the text val
        _text.text = DisplayedScore.ToString("$0000000000");
    }
}

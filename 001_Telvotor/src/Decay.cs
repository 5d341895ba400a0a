/*
 * Models fish output when happiness starts at fish_happines and drops by decay every frequency
 * ticks, each tick yielding fish_production times current happiness. unlimited_count gives the
 * closed-form total after a number of ticks, happiness_limited_count the total once happiness is
 * used up, and hearts_count picks between them. when searches for the tick at which a target total
 * is reached, and Calculate2 runs the same process tick by tick and logs a table. Start logs
 * when(5000).
 */
using UnityEngine;
using System;

public class Decay : MonoBehaviour {
    string output = string.Empty;

    int frequency = 100;
    float decay = 0.01f;

    float fish_happines = 1;
    float fish_production = 1;


    void Start() {
        Debug.Log(when(5000f));
    }

    float when(float count) {
        float seconds_full = fish_happines / decay;

        // With the defaults, 1 / 0.01 = 100 decay steps of 100 ticks each gives 10000 ticks until
        // happiness reaches zero.
        float seconds_full_time = seconds_full * frequency;

        // The total over the whole decay caps what can be produced: 5050 with the defaults, so
        // 5000 is reachable.
        if (happiness_limited_count(seconds_full_time) < count) {
            Debug.LogError("Never would reach full");
            return -1f;
        }

        Debug.Log(DateTime.Now.Millisecond);
        float res = 0;
        int dt = 3;

        float last = 1;
        int limit = 1;

        while (res < count) {
            res = unlimited_count(dt);

            float diff = res - last;

            // Step is about one hundredth of the ticks count would take at the latest rate per
            // tick (diff / limit); the +1 below keeps dt advancing.
            limit = Mathf.RoundToInt(count / (diff / limit) / 100);
            limit++;


            dt += limit;            

            last = res;
        }

        Debug.Log(DateTime.Now.Millisecond);

        // dt was advanced after the last evaluation, so dt - limit is the tick at which res first
        // reached count.
        return dt - limit;
    }


    float happiness_limited_count(float time) {
        float seconds_full = fish_happines / decay;

        int seconds_full_time = Mathf.RoundToInt(seconds_full);

        // Arithmetic series from fish_happines down to zero over 101 periods: 100 * 1 * (0.5 *
        // 101) = 5050; the time argument does not change it.
        float res = frequency * fish_production * (fish_happines / 2f * (seconds_full_time + 1));

        return res;
    }

    float unlimited_count(float time) {
        float seconds_full = time / frequency;

        int seconds_full_time = Mathf.FloorToInt(seconds_full) - 1;

        // n is complete periods minus one; k sums happiness over the n+1 full periods. Example,
        // time 250: n = 1, k = 1.99, res = 199, rem = 50, h = 0.98, total 248.
        float k = (fish_happines + (fish_happines - decay * seconds_full_time)) / 2f * (seconds_full_time + 1);

        float res = frequency * fish_production * k;

        float rem = time - (seconds_full_time + 1) * frequency;

        float h = fish_happines - (seconds_full_time + 1) * decay;

        res = res + rem * h * fish_production;

        return res;
    }

    float hearts_count(float time) {

        float seconds_full = fish_happines / decay;

        float seconds_full_time = seconds_full * frequency;

        float seconds_total = Mathf.Min(seconds_full_time, time);

        // The minimum equals the full-decay time only when time is at least 10000 with the
        // defaults.
        if (seconds_total == seconds_full_time) return happiness_limited_count(time);

        return unlimited_count(time);
    }

    void Calculate2(float time) {
        float seconds_full = fish_happines / decay;

        float seconds_full_time = seconds_full * frequency;

        float seconds_total = Mathf.Min(seconds_full_time, time);

        int last_decay = 0;
        float hearts = fish_happines;

        float res = 0;
        int h = 0;

        for (int i = 0; i < seconds_total; i++) {

            // First decay happens at i = 100, so ticks 0 to 99 run at full happiness, as in
            // unlimited_count.
            if ((i - last_decay) == frequency) {
                h++;

                // Rounding to two decimals keeps repeated subtraction of 0.01 from drifting.
                hearts = Mathf.Round((hearts - decay) * 100) / 100;

                last_decay = i;

                if (hearts <= 0) break;
            }

            res += fish_production * hearts;
            // output is never cleared, so rows from repeated calls accumulate.
            output += "\n" + i + "\t" + res + "\t" + hearts + "\t" + h;
        }

        output += "\n" + 0 + "\t" + res + "\t" + hearts + "\t" + h;

        Debug.Log(output);

    }

    void Update() {

    }
}

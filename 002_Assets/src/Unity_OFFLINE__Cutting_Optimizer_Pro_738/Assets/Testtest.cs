/*
 * Runs a round-based exchange once at Start and logs which of two values ran out. Each round k
 * drops by t2, and while k stays positive t1 drops by k2. The loop ends when k reaches zero or t1
 * goes below zero.
 */
using UnityEngine;

public class Testtest : MonoBehaviour
{
    void Start()
    {
        int t1 = 20;
        int t2 = 5;
        int k = 40;
        int k2 = 4;

        int b = 0;
        bool cyc = false;

        // With the start values, k goes 35, 30, 25, 20, 15, 10 while t1 goes 16, 12, 8, 4, 0, -4.
        // t1 = 0 does not stop the loop because the test is t1 < 0, so it ends after six rounds
        // with t1 = -4 and k = 10.
        while (!cyc)
        {


            b++;

            k = k - t2;
            if (k > 0)
            {
                t1 = t1 - k2;

                if (t1 < 0)
                {
                    cyc = true;
                }
            }
            else
            {
                cyc = true;
            }
        }

        // This test uses <= 0 while the loop uses < 0, so t1 = 0 would also give the first
        // message.
        if (t1 <= 0)
        {
            Debug.Log("Танк 1 уничтожен");
        }
        else
        {
            Debug.Log("Танк 1 целый");
        }
        if (k <= 0)
        {
            Debug.Log("Танк 2 уничтожен");
        }
        else
        {
            Debug.Log("Танк 2 целый");
        }
    }
}

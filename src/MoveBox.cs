// One player's conveyor: a ring of boxes; the one at indexFirstBox lies under the tools, types come from the player's seeded Randomizer.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoveBox : MonoBehaviour
{
    public PlayerManager playerManager;
    public List<Box> lista = new List<Box>();
    public int indexFirstBox = 0;

    float moveTime = 0.1f;
    Vector3[] slots;
    bool animateStep;
    int boxNumber;
    GeneratingMode mode;
    int modeCount;
    bool forcedRed;

    public bool GetAnimateStep()
    {
        return animateStep;
    }

    public void RestartStage(bool tutorial = false)
    {
        // The places of the boxes on the first start are the conveyor's slots.
        if (slots == null)
        {
            slots = new Vector3[lista.Count];
            for (int i = 0; i < lista.Count; i++)
                slots[i] = lista[i].transform.position;
        }

        StopCoroutine("IEMoveBox");
        animateStep = false;
        indexFirstBox = 0;
        boxNumber = 0;
        modeCount = 0;

        for (int i = 0; i < lista.Count; i++)
        {
            if (tutorial && i < 2)
                SetNextBox(lista[i], i == 0 ? BoxType.red : BoxType.blue);
            else
                SetNextBox(lista[i], NextType());
        }
        PlaceBoxes(0f);
    }

    // The box under the tools goes to the back of the ring with a new type; the others slide forward.
    public void MovesBox()
    {
        Box first = lista[indexFirstBox];
        indexFirstBox = (indexFirstBox + 1) % lista.Count;
        SetNextBox(first, NextType());

        StopCoroutine("IEMoveBox");
        StartCoroutine("IEMoveBox");
    }

    IEnumerator IEMoveBox()
    {
        animateStep = true;
        for (float t = 0; t < moveTime; t += Time.deltaTime)
        {
            PlaceBoxes(1f - t / moveTime);
            yield return null;
        }
        PlaceBoxes(0f);
        animateStep = false;
    }

    void PlaceBoxes(float shift)
    {
        int n = lista.Count;
        for (int k = 0; k < n; k++)
        {
            Vector3 position = k == n - 1 ? slots[k] : slots[k] * (1f - shift) + slots[k + 1] * shift;
            lista[(indexFirstBox + k) % n].transform.position = position;
        }
    }

    // offset counts from the stage's first box (the tutorial's box 1 and 2), wherever it has moved since.
    public void SetLayerFirstBox(int offset, string layer)
    {
        lista[offset].SetLayerBox(layer);
    }

    // Box number n gives the score n when handled: it is marked if it equals the last or the best score.
    void SetNextBox(Box box, BoxType type)
    {
        boxNumber++;
        int last = S.GetLastCounterStrokesGameplay((int)playerManager.playerID);
        int best = S.GameMode == GameMode.Single ? S.bestCounterStrokesGameplay : 0;
        box.SetBox(type, last > 0 && boxNumber == last, best > 0 && boxNumber == best);
    }

    // Segments: normal (random colours), hitHit (reds in a row), forcedFive (five alternating colours).
    BoxType NextType()
    {
        SharpNeat.Utility.FastRandom random = playerManager.Randomizer;
        if (modeCount <= 0)
        {
            int r = random.Next(10);
            mode = r < 7 ? GeneratingMode.normal : r < 9 ? GeneratingMode.hitHit : GeneratingMode.forcedFive;
            modeCount = mode == GeneratingMode.normal ? random.Next(5, 12) : mode == GeneratingMode.hitHit ? random.Next(3, 6) : 5;
            forcedRed = random.Next(2) == 0;
        }
        modeCount--;

        bool red;
        if (mode == GeneratingMode.hitHit)
            red = true;
        else if (mode == GeneratingMode.forcedFive)
            red = forcedRed = !forcedRed;
        else
            red = random.Next(2) == 0;

        if (!red)
            return BoxType.blue;
        return random.Next(8) == 0 ? BoxType.redPlus : BoxType.red;
    }
}

/*
 * Plays a sequence of splash nodes in order and then loads the next scene. Start hands every node
 * this controller, hides the cursor and, after half a second, plays the first node. Each node
 * reports back through OnNodeFinished, which either plays the next node or starts the load. Any
 * key or touch skips the current node while input is enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SplashScene : MonoBehaviour
{
    public SplashNode[] nodes;
    /// <summary>
    /// Index of the node now playing. Only OnNodeFinished moves it, and only forward.
    /// </summary>
    int current;
    public string nextSceneName = "game_scene";

    [System.NonSerialized]
    public bool inputEnabled = true;

    public bool anyKeyOrInputDown
    {
        get { return (inputEnabled && (Input.anyKeyDown || Input.touchCount > 0)); }
    }

    protected IEnumerator Start()
    {
        foreach (SplashNode node in nodes)
        {
            node.Init(this);
        }

        Cursor.visible = false;

        current = 0;

        yield return new WaitForSeconds(0.5f);

        PlayCurrentNode();
    }

    protected void PlayCurrentNode()
    {
        nodes[current].Start();
    }

    public void OnNodeFinished(SplashNode node)
    {
        current++;
        // With three nodes, the third one finishing takes current to 3, which equals the length,
        // so the load starts instead of indexing past the end.
        if (current >= nodes.Length)
        {
            OnNextScene();
        }
        else
        {
            node.Hide();
            PlayCurrentNode();
        }
    }

    private void OnNextScene()
    {
        // Update stops calling Skip here, because current now points past the last node.
        inputEnabled = false;
        StartCoroutine(LoadAsync());
    }

    IEnumerator LoadAsync()
    {
        yield return new WaitForSeconds(0.5f);

        // The default load mode replaces the splash scene once loading completes.
        AsyncOperation operation = SceneManager.LoadSceneAsync(nextSceneName);
        while(!operation.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
    }

    void Update()
    {
        if (anyKeyOrInputDown)
        {
            nodes[current].Skip();
        }
    }
}

/*
 * Gives every test a fresh scene built by a callback, resets global game state, advances time in
 * fixed frames and creates components on new objects. Test parallelization is disabled because all
 * tests share these statics.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part for the tests: a fresh scene with fresh game state, and frames.
/// </summary>
static class Host
{
    /// <summary>
    /// Global state is reset before the build is registered as the "test" scene and loaded, so the
    /// scene's setup sees the defaults.
    /// </summary>
    public static void Load(Action build)
    {
        Engine.objects.ForEach(go => go.persistent = false);
        PlayerPrefs.values.Clear();
        Time.timeScale = 1;
        Application.platform = RuntimePlatform.LinuxPlayer;
        InAppConsoli.Instance.adPurchased = false;
        GameConstants.LEVELNO = 0;
        GameConstants.isGameOver = false;
        GameConstants.isGameStarted = false;
        GameConstants.DemoMissionPlaying = false;
        SceneManager.Builds["test"] = build;
        SceneManager.LoadScene("test");
    }

    /// <summary>
    /// Whole frames run while t &lt; seconds, so a partial frame rounds up: Run(1) is four 0.25 s
    /// frames and Run(0.1) is one.
    /// </summary>
    public static void Run(float seconds, float frame = 0.25f)
    {
        for (float t = 0; t < seconds; t += frame)
            Engine.Frame(frame);
    }

    public static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }
}

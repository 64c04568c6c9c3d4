// The host's part, building what Unity's scene files would: the splash scene, two logos whose clips end in SplashNode.OnFinished.
using UnityEngine;

public static class SplashSceneBuilder
{
	public static void Build()
	{
		B.Camera("Main Camera").gameObject.tag = "MainCamera";
		SplashScene scene = B.Go("Splash").AddComponent<SplashScene>();
		scene.nodes = new SplashNode[2];
		for (int i = 0; i < scene.nodes.Length; i++)
		{
			GameObject g = B.Go("Logo " + (i + 1), scene.transform, false);
			SplashNode node = scene.nodes[i] = g.AddComponent<SplashNode>();
			node.nodeAnimation = g.AddComponent<Animation>();
			node.nodeAnimation.clip = new AnimationClip { name = "logo", length = 1.5f };
			node.nodeAnimation.AddEvent(1.5f, "OnFinished");
		}
	}
}

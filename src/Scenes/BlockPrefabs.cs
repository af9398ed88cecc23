/*
 * Each Prefab-marked method builds one object tree from new GameObjects and SceneKit.Obj children,
 * attaches the behaviour component and points its fields at the children it just made. Mat and
 * Particles are the shared helpers. Every Mat call makes a fresh Diffuse material, so no two
 * prefabs share one.
 */
using UnityEngine;

// The blocks and effects that the characters pool or copy by name: shattered and dropped blocks, the
// animated block, the paint shot and the particles.
public static class BlockPrefabs {
	static Material Mat(Color color) {
		return new Material(Shader.Find("Diffuse")) { color = color };
	}

	/// <summary>
	/// A child at its parent's origin that plays once, with a white material so
	/// PaintSplatter.SetColor can tint it.
	/// </summary>
	static ParticleSystem Particles(string name, Transform parent) {
		GameObject go = SceneKit.Obj(name, parent, Vector3.zero);
		ParticleSystem particles = go.AddComponent<ParticleSystem>();
		particles.loop = false;
		go.AddComponent<ParticleSystemRenderer>().sharedMaterial = Mat(Color.white);
		return particles;
	}

	// Eight shards of half a block in a holder, each with an edge material and the tinted one (index 1).
	[Prefab("ShatteredBlock")]
	static GameObject Shattered() {
		GameObject root = new GameObject("ShatteredBlock");
		root.AddComponent<BlockExplosion>();
		Transform holder = SceneKit.Obj("Shards", root.transform, Vector3.up * .5f).transform;
		Material[] materials = { Mat(Color.black), Mat(Color.white) };
		for (int i = 0; i < 8; i++) {
			// Bits 0, 1 and 2 of i pick the side on x, y and z. For example, i = 5 (binary 101)
			// gives (.5, -.5, .5) * .5 = (.25, -.25, .25). With the holder at y .5, the eight
			// half-size shards fill the unit cell from y 0 to 1.
			Vector3 at = new Vector3((i & 1) - .5f, (i >> 1 & 1) - .5f, (i >> 2) - .5f) * .5f;
			GameObject shard = SceneKit.Obj("Shard" + i, holder, at);
			shard.tag = "ShatteredBlockShard";
			shard.transform.localScale = Vector3.one * .5f;
			// All eight shards use one array, so a change to either shared material reaches all of
			// them.
			shard.AddComponent<MeshRenderer>().sharedMaterials = materials;
		}
		return root;
	}

	[Prefab("CraneBlock")]
	static GameObject Crane() {
		GameObject root = new GameObject("CraneBlock");
		root.AddComponent<CraneBlock>();
		// CraneBlock.Drop tints renderer.material, which gives each dropped copy its own material
		// instead of changing this one.
		root.AddComponent<MeshRenderer>().sharedMaterial = Mat(Color.white);
		return root;
	}

	[Prefab("BuildingObjects/BlockManAnimatedBlock")]
	static GameObject AnimatedBlock() {
		GameObject root = new GameObject("BlockManAnimatedBlock");
		GameObject blockParent = SceneKit.Obj("BlockParent", root.transform, Vector3.zero);
		blockParent.AddComponent<Animation>().AddClip("BlockManCreateBlock", .3f);
		root.AddComponent<BlockCharacterAnimatedBlock>().blockParent = blockParent;
		return root;
	}

	// The block shown under the animated block's parent: its model plays the create clip once (BlockAnimation).
	[Prefab("BuildingObjects/DynamicBlock")]
	static GameObject DynamicBlock() {
		GameObject root = new GameObject("DynamicBlock");
		// Raised half a unit so the block's base sits on the root's y.
		GameObject model = SceneKit.Obj("Block", root.transform, Vector3.up * .5f);
		model.AddComponent<MeshRenderer>().sharedMaterial = Mat(Color.white);
		model.AddComponent<Animation>().AddClip("BlockManCreateBlock", .3f);
		root.AddComponent<BlockAnimation>().model = model;
		BlockCharacterDropBlock drop = root.AddComponent<BlockCharacterDropBlock>();
		drop.blockRenderer = model;
		drop.blockParent = root;
		return root;
	}

	[Prefab("BuildingObjects/PaintShot")]
	static GameObject PaintShot() {
		GameObject root = new GameObject("PaintShot");
		root.AddComponent<PaintManShot>();
		TrailRenderer trail = root.AddComponent<TrailRenderer>();
		trail.sharedMaterial = Mat(Color.white);
		// The trail lasts half a second and tapers from .3 wide to a point.
		trail.time = .5f;
		trail.startWidth = .3f;
		trail.endWidth = 0;
		return root;
	}

	// Both break particles play at once (as on awake) and remove themselves.
	static GameObject DestroyParticle(string name) {
		ParticleSystem particles = Particles(name, null);
		// Started as soon as it is built; AutoDestroyAfterDelay removes the object afterwards.
		particles.Play();
		particles.gameObject.AddComponent<AutoDestroyAfterDelay>();
		return particles.gameObject;
	}

	[Prefab("Particles/BlockManDestroyParticle1")]
	static GameObject DestroyParticle1() { return DestroyParticle("BlockManDestroyParticle1"); }

	[Prefab("Particles/BlockManDestroyParticle2")]
	static GameObject DestroyParticle2() { return DestroyParticle("BlockManDestroyParticle2"); }

	[Prefab("Particles/PaintTouchdownParticles")]
	static GameObject PaintTouchdown() {
		GameObject root = new GameObject("PaintTouchdownParticles");
		PaintSplatter splatter = root.AddComponent<PaintSplatter>();
		splatter.splash = Particles("Splash", root.transform);
		splatter.drops = Particles("Drops", root.transform);
		root.AddComponent<AutoDestroyAfterDelay>();
		return root;
	}
}

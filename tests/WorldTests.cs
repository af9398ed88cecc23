/*
 * Exercises VoxelChunks, a grid of stacked blocks plus a ground layer of paint bytes, addressed by
 * world x and z. It also covers WorldSaveContainer's saving and loading, and ObjectPool. Most
 * tests build a VoxelChunks directly; the resource-level and pool tests first start the engine on
 * a fresh temp directory. TypeAt and the direct array reads check the storage layout: world x and
 * z shift by 29 into array indices, and layer n sits at height index n - 1.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The block store's rules, saving and loading worlds and levels, and the object pool.
public class WorldTests {
	static Vector3 P(float x, float y, float z) { return new Vector3(x, y, z); }

	static byte TypeAt(VoxelChunks c, int x, int layer, int z) {
		// x = 1, layer 4, z = -2 reads blocks[30, 3, 27]. An empty cell reads as type 0.
		Block b = c.blocks[x + 29, layer - 1, z + 29];
		return b == null ? (byte)0 : b.type;
	}

	static string TempDir() {
		// A fresh GUID-named directory per call keeps each test's files apart.
		string dir = Path.Combine(Path.GetTempPath(), "worldtests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	[Fact]
	public void SavedWorldLoadsBackSameBlocksAndPaint() {
		VoxelChunks c = new VoxelChunks();
		// (-29, -29) and (30, 30) are the opposite corners of the area these tests address.
		c.addBlockAtPosition(P(-29, 0, -29), 1, 0);
		c.addBlockAtPosition(P(30, 0, 30), 16, 0);
		c.addBlockAtPosition(P(3, 0, -4), 2, 0);
		// Blocks at y 0, 1 and 5 in one cell leave a gap, which the load has to keep.
		c.addBlockAtPosition(P(3, 0, -4), 3, 1);
		c.addBlockAtPosition(P(3, 0, -4), 4, 5);
		c.paintGroundAtPosition(P(-29, 0, 30), 9);
		c.paintGroundAtPosition(P(3, 0, -4), 7);
		string path = Path.Combine(TempDir(), "world.xml");
		new WorldSaveContainer().SaveWorld(c, path);

		VoxelChunks d = new VoxelChunks();
		d.initChunks();
		// c has no block at the origin, so this block must be cleared by the load.
		d.addBlockAtPosition(P(0, 0, 0), 5, 0);
		WorldSaveContainer.LoadWorld(d, path);
		int blocks = 0;
		for (int x = 0; x < VoxelChunks.Size; x++) {
			for (int z = 0; z < VoxelChunks.Size; z++) {
				Assert.Equal(c.ground[x, z], d.ground[x, z]);
				for (int h = 0; h < VoxelChunks.MaxHeight; h++) {
					Assert.Equal(c.blocks[x, h, z] == null, d.blocks[x, h, z] == null);
					if (c.blocks[x, h, z] != null) {
						Assert.Equal(c.blocks[x, h, z].type, d.blocks[x, h, z].type);
						blocks++;
					}
				}
			}
		}
		// Five blocks: the two corner blocks plus the three in the (3, -4) stack.
		Assert.Equal(5, blocks);
		// The top block at y 5 is layer 6.
		Assert.Equal(6, d.blockHeightForPosition(P(3, 0, -4)));
	}

	[Fact]
	public void LevelsOfEachKindLoadFromResources() {
		Engine.Start(1024, 768, TempDir());
		VoxelChunks c = new VoxelChunks();
		c.initChunks();
		// Every load reuses the same chunks. emptyLevel leaving no block shows that a load
		// replaces earlier blocks rather than adding to them.
		WorldSaveContainer.LoadNewWorld(c, "newLevel0");
		// Tutorial: JumpMan's start cell (0,0,0) is free, blocks ahead of it along +z.
		Assert.Equal(0, c.blockHeightForPosition(P(0, 0, 0)));
		Assert.True(c.hasBlockAtPosition(P(0, 0, 2), 1));
		Assert.Equal(2, c.blockHeightForPosition(P(1, 0, 3)));

		WorldSaveContainer.LoadNewWorld(c, "newLevel3");
		Assert.Equal(0, c.blockHeightForPosition(P(0, 0, 2)));
		Assert.Equal(3, c.blockHeightForPosition(P(-1, 0, -5)));
		Assert.Equal(8, TypeAt(c, 0, 3, -5));
		Assert.Equal(2, TypeAt(c, 1, 1, -5));

		WorldSaveContainer.LoadNewWorld(c, "emptyLevel");
		foreach (Block b in c.blocks) {
			Assert.Null(b);
		}
	}

	[Fact]
	public void LayersCountFromOneAndAddTakesTheYItSitsAt() {
		VoxelChunks c = new VoxelChunks();
		c.initChunks();
		c.addBlockAtPosition(P(1, 0, -2), 4, 0);
		// (1, -2) maps to blocks[30, 0, 27].
		Assert.Equal(4, c.blocks[30, 0, 27].type);
		Assert.True(c.hasBlockAtPosition(P(1, 0, -2), 1));
		Assert.False(c.hasBlockAtPosition(P(1, 0, -2), 0));
		Assert.Equal(1, c.blockHeightForPosition(P(1, 0, -2)));
		Assert.Equal(1, c.lowestBlockHeight(P(1, 0, -2)));
		// A block sitting at y 2 is layer 3; the top counts it, the lowest stays 1.
		c.addBlockAtPosition(P(1, 0, -2), 5, 2);
		Assert.False(c.hasBlockAtPosition(P(1, 0, -2), 2));
		Assert.Equal(3, c.blockHeightForPosition(P(1, 0, -2)));
		Assert.Equal(1, c.lowestBlockHeight(P(1, 0, -2)));
		// (pos, block) goes on top, (pos, block, y) at y.
		c.addBlockAtPosition(P(1, 0, -2), new Block(6));
		Assert.Equal(6, TypeAt(c, 1, 4, -2));
		// y 1 fills the layer-2 gap left under the block placed at y 2.
		c.addBlockAtPosition(P(1, 0, -2), new Block(7), 1);
		Assert.Equal(7, TypeAt(c, 1, 2, -2));
		// Cells are centred on whole x and z.
		Assert.True(c.hasBlockAtPosition(P(1.49f, 0, -2.5f), 1));
		Assert.False(c.hasBlockAtPosition(P(1.5f, 0, -2), 1));
		Assert.False(c.hasBlockAtPosition(P(1, 0, -2.51f), 1));
		// An empty cell's lowest height is 0.
		Assert.Equal(0, c.lowestBlockHeight(P(0, 0, 0)));
		// The cell's corner; plus 0.5 is its centre.
		Assert.Equal(P(0.5f, 1, -2.5f), c.blockCoordinatesForWorldPosition(P(1.3f, 1.7f, -1.8f)));
	}

	[Fact]
	public void PositionsOutsideTheAreaAreIgnored() {
		VoxelChunks c = new VoxelChunks();
		c.initChunks();
		// -29 and 30 are the smallest and largest usable x and z. -30, 31 and 30.5 (which rounds
		// to cell 31) fall outside.
		c.addBlockAtPosition(P(-29, 0, 30), 2, 0);
		c.addBlockAtPosition(P(30, 0, -29), 2, 0);
		Assert.Equal(1, c.blockHeightForPosition(P(-29, 0, 30)));
		Assert.Equal(1, c.blockHeightForPosition(P(30, 0, -29)));
		foreach (Vector3 p in new Vector3[] { P(-30, 0, 0), P(31, 0, 0), P(0, 0, -30), P(0, 0, 30.5f) }) {
			c.addBlockAtPosition(p, 3, 0);
			c.paintGroundAtPosition(p, 3);
			c.paintAtPosition(p, 3);
			c.BreakBottomThree(p);
			// Every call ignores outside positions: none throws, removal returns null, and the
			// height queries report 0.
			Assert.Null(c.removeBlockAtPosition(p));
			Assert.False(c.hasBlockAtPosition(p, 1));
			Assert.Equal(0, c.blockHeightForPosition(p));
			Assert.Equal(0, c.lowestBlockHeight(p));
		}
		int count = 0;
		foreach (Block b in c.blocks) {
			if (b != null) count++;
		}
		// Only the two in-range blocks were stored, and no ground was painted.
		Assert.Equal(2, count);
		foreach (byte g in c.ground) {
			Assert.Equal(0, g);
		}
	}

	[Fact]
	public void RemoveTakesTheTopOrTheGivenLayer() {
		VoxelChunks c = new VoxelChunks();
		c.initChunks();
		for (int y = 0; y < 3; y++) {
			c.addBlockAtPosition(P(2, 0, 2), y + 1, y);
		}
		// Without a layer, removal takes the top block, type 3.
		Assert.Equal(3, c.removeBlockAtPosition(P(2, 0, 2)).type);
		Assert.Equal(2, c.blockHeightForPosition(P(2, 0, 2)));
		// At a height: the blocks above stay where they are.
		Assert.Equal(1, c.removeBlockAtPosition(P(2, 0, 2), 1).type);
		// After layer 1 is removed, the type-2 block stays at layer 2, so the lowest height
		// becomes 2.
		Assert.Equal(2, c.lowestBlockHeight(P(2, 0, 2)));
		Assert.Equal(2, TypeAt(c, 2, 2, 2));
		// An empty layer and a cell with no blocks both give null.
		Assert.Null(c.removeBlockAtPosition(P(2, 0, 2), 1));
		Assert.Null(c.removeBlockAtPosition(P(5, 0, 5)));
	}

	[Fact]
	public void BreakBottomBreaksOneOrThreeAndTheRestDrops() {
		VoxelChunks c = new VoxelChunks();
		c.initChunks();
		for (int y = 0; y < 5; y++) {
			c.addBlockAtPosition(P(0, 0, 0), y + 1, y);
		}
		// Breaking the bottom block of types 1 to 5 moves every other block down one layer.
		c.BreakBottomBlock(P(0, 0, 0));
		Assert.Equal(4, c.blockHeightForPosition(P(0, 0, 0)));
		Assert.Equal(2, TypeAt(c, 0, 1, 0));
		Assert.Equal(5, TypeAt(c, 0, 4, 0));
		// Types 2, 3 and 4 go, and type 5 drops to layer 1.
		c.BreakBottomThree(P(0, 0, 0));
		Assert.Equal(1, c.blockHeightForPosition(P(0, 0, 0)));
		Assert.Equal(5, TypeAt(c, 0, 1, 0));
		// Fewer than three: all go.
		c.addBlockAtPosition(P(4, 0, 0), 1, 0);
		c.addBlockAtPosition(P(4, 0, 0), 1, 1);
		c.BreakBottomThree(P(4, 0, 0));
		Assert.Equal(0, c.blockHeightForPosition(P(4, 0, 0)));
	}

	[Fact]
	public void PaintRecoloursTheBlockAtThePointOrTheGround() {
		VoxelChunks c = new VoxelChunks();
		c.initChunks();
		c.addBlockAtPosition(P(1, 0, 1), 1, 0);
		c.addBlockAtPosition(P(1, 0, 1), 1, 1);
		// A point on the top face (y = top layer, as PaintMan aims) paints the top block only.
		c.paintAtPosition(P(1.2f, 2, 0.8f), 7);
		Assert.Equal(7, TypeAt(c, 1, 2, 1));
		Assert.Equal(1, TypeAt(c, 1, 1, 1));
		// A point inside a block paints that block.
		c.paintAtPosition(P(1, 0.5f, 1), 6);
		Assert.Equal(6, TypeAt(c, 1, 1, 1));
		// Painting a block leaves ground cell (1, 1), index [30, 30], unpainted.
		Assert.Equal(0, c.ground[30, 30]);
		// No block there: the ground cell.
		c.paintAtPosition(P(-3, 0, 4), 5);
		// (-3, 4) maps to ground[26, 33].
		Assert.Equal(5, c.ground[26, 33]);
		// paintGroundAtPosition paints the ground even under a block.
		c.paintGroundAtPosition(P(0.6f, 0, 1), 9);
		Assert.Equal(9, c.ground[30, 30]);
		Assert.Equal(7, TypeAt(c, 1, 2, 1));
	}

	[Fact]
	public void ObjectPoolHandsOutPooledCopiesAndTakesThemBack() {
		Engine.Start(1024, 768, TempDir());
		GameObject prefab = new GameObject("Shard");
		GameObject holder = new GameObject("ObjectPool");
		// The holder stays inactive while the prefab list and buffer counts are set. Activating it
		// afterwards makes the pool ObjectPool.instance with those settings already in place.
		holder.SetActive(false);
		ObjectPool pool = holder.AddComponent<ObjectPool>();
		pool.objectPrefabs = new GameObject[] { prefab };
		pool.amountToBuffer = new int[] { 2 };
		holder.SetActive(true);
		Assert.Same(pool, ObjectPool.instance);

		GameObject a = pool.GetObjectForType("Shard", true);
		GameObject b = pool.GetObjectForType("Shard", true);
		Assert.NotNull(a);
		Assert.NotNull(b);
		Assert.NotSame(a, b);
		Assert.NotSame(prefab, a);
		Assert.Equal("Shard", a.name);
		Assert.True(a.activeInHierarchy);
		// Handed-out copies keep the prefab's name and are not parented under the holder.
		Assert.Null(a.transform.parent);
		// Empty: null when only pooled, else a new copy.
		Assert.Null(pool.GetObjectForType("Shard", true));
		GameObject c = pool.GetObjectForType("Shard", false);
		Assert.NotNull(c);
		Assert.NotSame(prefab, c);
		// An unknown type gives null even when new copies are allowed.
		Assert.Null(pool.GetObjectForType("Nothing", false));

		// Returning a copy deactivates it and parents it back under the holder, and it is the next
		// copy handed out.
		pool.PoolObject(a);
		Assert.False(a.activeSelf);
		Assert.Same(holder.transform, a.transform.parent);
		Assert.Same(a, pool.GetObjectForType("Shard", true));
		Assert.True(a.activeInHierarchy);
	}
}

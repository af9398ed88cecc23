using UnityEngine;

// Block store of the play area, x and z from -29 to 30. Cells are centred on whole x and z.
// Layers count from 1 (layer 1 sits on the ground at y 0); 0 means none.
public class VoxelChunks {
	public const int Min = -29;
	public const int Size = 60;
	public const int MaxHeight = 32;

	// [x + 29, layer - 1, z + 29]; null is an empty cell.
	public Block[,,] blocks = new Block[Size, MaxHeight, Size];
	// [x + 29, z + 29]: the ground's paint type, 0 unpainted.
	public byte[,] ground = new byte[Size, Size];

	public void initChunks() {
		blocks = new Block[Size, MaxHeight, Size];
		ground = new byte[Size, Size];
	}

	public void DestroyChunks() {
		initChunks();
	}

	private bool cell(Vector3 position, out int x, out int z) {
		x = Mathf.FloorToInt(position.x + 0.5f) - Min;
		z = Mathf.FloorToInt(position.z + 0.5f) - Min;
		return x >= 0 && x < Size && z >= 0 && z < Size;
	}

	private Block blockAt(Vector3 position, int layer) {
		int x, z;
		if (!cell(position, out x, out z) || layer < 1 || layer > MaxHeight) {
			return null;
		}
		return blocks[x, layer - 1, z];
	}

	private void setBlock(Vector3 position, int layer, Block block) {
		int x, z;
		if (cell(position, out x, out z) && layer >= 1 && layer <= MaxHeight) {
			blocks[x, layer - 1, z] = block;
		}
	}

	// The cell's corner: add 0.5 to x and z for its centre.
	public Vector3 blockCoordinatesForWorldPosition(Vector3 position) {
		return new Vector3(Mathf.Floor(position.x + 0.5f) - 0.5f, Mathf.Floor(position.y), Mathf.Floor(position.z + 0.5f) - 0.5f);
	}

	public bool hasBlockAtPosition(Vector3 position, int height) {
		return blockAt(position, height) != null;
	}

	// The top layer.
	public int blockHeightForPosition(Vector3 position) {
		for (int h = MaxHeight; h > 0; h--) {
			if (blockAt(position, h) != null) {
				return h;
			}
		}
		return 0;
	}

	public int lowestBlockHeight(Vector3 position) {
		for (int h = 1; h <= MaxHeight; h++) {
			if (blockAt(position, h) != null) {
				return h;
			}
		}
		return 0;
	}

	public Block removeBlockAtPosition(Vector3 position) {
		return removeBlockAtPosition(position, blockHeightForPosition(position));
	}

	public Block removeBlockAtPosition(Vector3 position, int height) {
		Block block = blockAt(position, height);
		setBlock(position, height, null);
		return block;
	}

	public void addBlockAtPosition(Vector3 position) {
		addBlockAtPosition(position, new Block((byte)(World.Instance.currentColor + 1)));
	}

	public void addBlockAtPosition(Vector3 position, Block block) {
		addBlockAtPosition(position, block, blockHeightForPosition(position));
	}

	// yPosition is the y the block sits at: 0 is the ground.
	public void addBlockAtPosition(Vector3 position, Block block, int yPosition) {
		addBlockAtPosition(position, block.type, yPosition);
	}

	public void addBlockAtPosition(Vector3 position, int type, int height) {
		setBlock(position, height + 1, new Block((byte)type));
	}

	public void BreakBottomBlock(Vector3 position) {
		breakBottom(position, 1);
	}

	public void BreakBottomThree(Vector3 position) {
		breakBottom(position, 3);
	}

	// Breaks the lowest count blocks of the cell; every block above falls by count layers.
	private void breakBottom(Vector3 position, int count) {
		int x, z;
		if (!cell(position, out x, out z)) {
			return;
		}
		int broken = 0;
		for (int h = 0; h < MaxHeight; h++) {
			Block block = blocks[x, h, z];
			if (block == null) {
				continue;
			}
			blocks[x, h, z] = null;
			if (broken < count) {
				broken++;
			}
			else {
				blocks[x, h - count, z] = block;
			}
		}
	}

	// Recolours the block of layer ceil(y), so a point on a block's top face paints that block;
	// with no block there the ground cell is painted.
	public void paintAtPosition(Vector3 position, int type) {
		Block block = blockAt(position, Mathf.CeilToInt(position.y));
		if (block != null) {
			block.type = (byte)type;
		}
		else {
			paintGroundAtPosition(position, type);
		}
	}

	public void paintGroundAtPosition(Vector3 position, int type) {
		int x, z;
		if (cell(position, out x, out z)) {
			ground[x, z] = (byte)type;
		}
	}
}

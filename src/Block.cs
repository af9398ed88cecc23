public class Block {
	// Colour table index plus one.
	public byte type;

	public Block() {
	}

	public Block(byte type) {
		this.type = type;
	}
}

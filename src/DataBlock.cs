/*
 * Packs a map cell into two bytes: blockID indexes the Block table and lookup tables in
 * MapManager, and data holds the direction in its low two bits plus further flag bits. Id 0 means
 * empty, and a null Block is stored as 0.
 */
using UnityEngine;

/// <summary>
/// Representa um bloco completado, o ID dele e a forma como ele pode ser visto (a direcao).
/// </summary>
public struct DataBlock
{
	public byte blockID;
	public byte data;

	public DataBlock( Block block ) : this( block, (byte)0 ) { }
	public DataBlock( Block block, BlockDirection direction ) : this( block, (byte)direction ) { }

	public DataBlock(int blockID, byte data )
	{
		// Only the low 8 bits of blockID are kept.
		this.blockID = (byte)blockID;
		this.data = data;
	}

	public DataBlock( Block block, byte data )
	{
		if ( block != null )
			blockID = (byte)block.blockID;
		else
			blockID = 0;

		this.data = data;
	}

	public Block block
	{
		get
		{
			return MapManager.blocks[blockID];
		}
		set
		{
			if ( value != null )
				blockID = (byte)value.blockID;
			else
				blockID = 0;
		}
	}

	public BlockDirection direction
	{
		get
		{
			// Only bits 0 and 1 count: data 6 (binary 110) reads as direction 2.
			return (BlockDirection)(byte)( data & 3 );
		}
		set
		{
			// This replaces the whole data byte, so flag bits set by SetBit are lost.
			data = (byte)value;
		}
	}

	public int GetGlow()
	{
		if ( !IsEmpty() )
			return block.glow;
		return 0;
	}

	public bool IsAlpha()
	{
		// This is a table lookup with no empty check, so id 0 reads its own table entry; IsSolid,
		// IsFluid and GetGlow test IsEmpty first.
		return MapManager.transparencyTable[blockID];
	}

	public bool IsSolid()
	{
		return !IsEmpty() && block.IsSolid();
	}

	public bool IsFluid()
	{
		return !IsEmpty() && block is FluidBlock;
	}

	public bool IsEmpty()
	{
		return blockID == 0;
	}

	public int GetOpaque()
	{
		return MapManager.opaqueTable[blockID];
	}

	public bool GetBit( int MASK )
	{
		// True only when every bit of MASK is set: MASK 6 with data 4 gives false.
		return ( data & MASK ) == MASK;
	}

	public void SetBit( int MASK, bool set )
	{
		if ( set )
			data = (byte)( data | MASK );
		else
			data = (byte)( data & ~MASK );
	}

	public void ToggleBit( int MASK )
	{
		data = (byte)( data ^ MASK );
	}

	public override string ToString()
	{
		if ( IsEmpty() )
			return "Null";

		return block.name;
	}

	public string DebugDetails()
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.Append( direction.ToString() );

		if ( IsEmpty() )
			builder.Append( " Empty" );
		if ( IsSolid() )
			builder.Append( " Solid" );
		if ( IsAlpha() )
			builder.Append( " Alpha" );

		builder.AppendFormat( " Opacity: {0}", GetOpaque() );

		return builder.ToString();
	}

	public override int GetHashCode()
	{
		return 1039 * blockID.GetHashCode() + 683 * data.GetHashCode();
	}
}

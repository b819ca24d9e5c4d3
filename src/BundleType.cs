/*
 * Serializable record holding a bundle's name, version, CRC and priority, all set by its
 * constructor.
 */
using System;

[System.Serializable]
public class BundleType {
	public string filenameWithoutExtension;
	public int version;
	public uint crc;
	public float priority;
	
	public BundleType(string path, int version, uint crc, float _priority) {
		// The path argument is stored unchanged; no extension is stripped here.
		this.filenameWithoutExtension = path;
		this.version = version;
		this.crc = crc;
		this.priority = _priority;
	}
}

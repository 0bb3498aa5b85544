// Stand-in for zneGifComponent (a third-party GIF player component): it reads the frames of a GIF
// stream (their number and delays; nothing is drawn) and steps through them with the game's frames,
// from the first to the last once, or as often as the stream's looping extension says (0: for ever).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class zneGifComponent : MonoBehaviour
{
	public bool _is_playing;
	public int _last_set_frame_index;
	readonly List<float> delays = new List<float>();
	int loops;
	float shown;

	public void LoadGifClipByStream(Stream stream)
	{
		ReadFrames(stream);
		_last_set_frame_index = 0;
		shown = 0f;
		_is_playing = delays.Count > 0;
	}

	void Update()
	{
		if (!_is_playing) return;
		shown += Time.deltaTime;
		while (_is_playing && shown >= delays[_last_set_frame_index])
		{
			shown -= delays[_last_set_frame_index];
			if (_last_set_frame_index + 1 < delays.Count) _last_set_frame_index++;
			else if (loops == 0) _is_playing = false;
			else
			{
				if (loops > 0) loops--;
				_last_set_frame_index = 0;
			}
		}
	}

	/// <summary>Walks the GIF's blocks: a graphic control extension gives the next image's delay in
	/// 1/100 s (0 shows for 0.1 s), the NETSCAPE2.0 extension the repeat count.</summary>
	void ReadFrames(Stream s)
	{
		delays.Clear();
		loops = 0;
		var r = new BinaryReader(s);
		r.ReadBytes(6);
		r.ReadBytes(4);
		int packed = r.ReadByte();
		r.ReadBytes(2);
		if ((packed & 0x80) != 0) r.ReadBytes(3 << ((packed & 7) + 1));
		float delay = 0f;
		while (s.Position < s.Length)
		{
			int block = r.ReadByte();
			if (block == 0x3B) break;
			if (block == 0x21)
			{
				int label = r.ReadByte();
				byte[] first = r.ReadBytes(r.ReadByte());
				if (label == 0xF9) delay = (first[1] | first[2] << 8) / 100f;
				bool netscape = label == 0xFF && System.Text.Encoding.ASCII.GetString(first) == "NETSCAPE2.0";
				for (int size = r.ReadByte(); size > 0; size = r.ReadByte())
				{
					byte[] sub = r.ReadBytes(size);
					if (netscape && sub[0] == 1) { int n = sub[1] | sub[2] << 8; loops = n == 0 ? -1 : n; }
				}
			}
			else if (block == 0x2C)
			{
				r.ReadBytes(8);
				int imagePacked = r.ReadByte();
				if ((imagePacked & 0x80) != 0) r.ReadBytes(3 << ((imagePacked & 7) + 1));
				r.ReadByte();
				for (int size = r.ReadByte(); size > 0; size = r.ReadByte()) r.ReadBytes(size);
				delays.Add(delay > 0f ? delay : 0.1f);
				delay = 0f;
			}
			else break;
		}
	}
}

// Stand-in for Spine's runtime skeleton (spine-csharp): SkeletonData, Skeleton, Skin, Slot, SlotData,
// Attachment, ExposedList and AtlasRegion. No art is loaded: a skeleton holds the slots, skins and
// animation lengths it is given, and an animation it was not given lasts defaultDuration seconds.
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
	public class SkeletonData
	{
		/// <summary>The length of an animation the data was not given (a blank skeleton's).</summary>
		public static float defaultDuration = 1f;

		internal readonly ExposedList<SlotData> slots = new ExposedList<SlotData>();
		internal readonly List<Skin> skins = new List<Skin>();
		internal readonly Dictionary<string, float> durations = new Dictionary<string, float>();

		/// <summary>A blank skeleton (given no skins) has every skin the code names, empty.</summary>
		public Skin FindSkin(string skinName) { return skins.Count == 0 ? new Skin(skinName) : skins.Find(s => s.name == skinName); }

		internal float Duration(string animationName)
		{
			float d;
			return durations.TryGetValue(animationName, out d) ? d : defaultDuration;
		}
	}

	public class Skeleton
	{
		public readonly SkeletonData data;
		public readonly ExposedList<Slot> slots = new ExposedList<Slot>();
		public Skin skin;

		public Skeleton(SkeletonData data)
		{
			this.data = data;
			foreach (SlotData sd in data.slots) slots.Add(new Slot(sd));
		}

		public int FindSlotIndex(string slotName)
		{
			for (int i = 0; i < slots.Count; i++) if (slots.Items[i].data.name == slotName) return i;
			return -1;
		}

		public void SetSkin(Skin newSkin) { skin = newSkin; }
	}

	public class Skin
	{
		public readonly string name;
		readonly Dictionary<(int, string), Attachment> attachments = new Dictionary<(int, string), Attachment>();

		public Skin(string name) { this.name = name; }

		public void AddAttachment(int slotIndex, string name, Attachment attachment) { attachments[(slotIndex, name)] = attachment; }

		public Attachment GetAttachment(int slotIndex, string name)
		{
			Attachment a;
			return attachments.TryGetValue((slotIndex, name), out a) ? a : null;
		}

		public void FindNamesForSlot(int slotIndex, List<string> names)
		{
			foreach (var key in attachments.Keys) if (key.Item1 == slotIndex) names.Add(key.Item2);
		}
	}

	public class SlotData
	{
		public readonly string name;

		public SlotData(string name) { this.name = name; }
	}

	public class Slot
	{
		public readonly SlotData data;

		public Slot(SlotData data) { this.data = data; }
	}

	public class Attachment
	{
		public readonly string name;

		public Attachment(string name) { this.name = name; }
	}

	public class AtlasRegion
	{
		public string name;
	}

	/// <summary>A list whose backing array is open to the caller.</summary>
	public class ExposedList<T> : IEnumerable<T>
	{
		public T[] Items = new T[4];
		public int Count;

		public void Add(T item)
		{
			if (Count == Items.Length) System.Array.Resize(ref Items, Count * 2);
			Items[Count++] = item;
		}

		public IEnumerator<T> GetEnumerator() { for (int i = 0; i < Count; i++) yield return Items[i]; }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}

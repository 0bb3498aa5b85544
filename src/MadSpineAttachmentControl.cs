/*
 * Builds a Spine skeleton's skin at runtime, so that the weapon slots and the armor slots can each
 * come from a different "character_NN" skin. Awake finds the skeleton, resolves slot names to
 * indexes and forces both indexes to at least 1, then applies both. Each change clones every
 * attachment of the skeleton's current skin into a new Skin, overwrites only the chosen slots from
 * the source skin, and calls SetSkin. Because each clone starts from the skin already set,
 * changing armor keeps the current weapon, and the reverse. Update reapplies both indexes every
 * frame, but the current*SkinIndex fields turn unchanged values into no-ops, so inspector edits
 * take effect in edit mode too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

using ExposedList = Spine.ExposedList<Spine.Slot>;
using AtlasRegion = Spine.AtlasRegion;


[ExecuteInEditMode]
public class MadSpineAttachmentControl : MonoBehaviour {

/// <summary>
/// Setting a new value applies it at once, and setting the same value does nothing.
/// </summary>
public int WeaponSkinIndex
{
  get { return _weaponSkinIndex;}

  set {
    if (_weaponSkinIndex == value) {
      return;
    }
    _weaponSkinIndex = value;
    setWeaponSkin (_weaponSkinIndex);
  }
}

public int ArmorSkinIndex
{
  get { return _armorSkinIndex;}

  set {
    if (_armorSkinIndex == value) {
      return;
    }
    _armorSkinIndex = value;
    setArmorSkin (_armorSkinIndex);
  }
}

[SerializeField]
private int _weaponSkinIndex;

[SerializeField]
private int _armorSkinIndex;

[SpineSlot]
public string[] weaponSlotAttachName;

[SpineSlot]
public string[] armorSlotAttachName;

private Skeleton _skeleton;

/// <summary>
/// Slot indexes in the same order as the name arrays. A name the skeleton lacks is stored as
/// whatever FindSlotIndex returns for it.
/// </summary>
private List<int> weaponSlotIndexes;
private List<int> armorSlotIndexes;

/// <summary>
/// Index last applied. It starts at 0, and initSkinIndex raises the requested index to at least 1,
/// so the first apply in Awake always runs.
/// </summary>
private int currentArmorSkinIndex;
private int currentWeaponSkinIndex;

public virtual void Update () {
  setArmorSkin (_armorSkinIndex);
  setWeaponSkin (_weaponSkinIndex);
}

private void initSlotIndex() {
  if (_skeleton == null) {
    return;
  }

  // An empty array in the inspector is replaced by the built-in default slot names before the
  // indexes are looked up.
  if (weaponSlotAttachName.Length <= 0) {
    weaponSlotAttachName = new string[] {
      "weapon",
      "weapon2",
      "weapon3"
    };
  }

  weaponSlotIndexes = new List<int> ();

  for (int i = 0; i < weaponSlotAttachName.Length; i++)
  {
    weaponSlotIndexes.Add(_skeleton.FindSlotIndex(weaponSlotAttachName[i]));
  }

  if (armorSlotAttachName.Length <= 0) {
    armorSlotAttachName = new string[] {
      "head_00", "head_02", "hair_00", "hair_01",
      "hair_02", "hair_03", "hair_04", "body_00", "body_01", "l_calf_00",
      "l_calf_01", "l_forearm_00", "l_forearm_01", "l_hand_00", "l_hand_01",
      "l_shoulder_00", "l_thigh_00", "l_thigh_01", "l_upperarm_00",
      "l_upperarm_01", "r_calf_00", "r_calf_01", "r_forearm_00",
      "r_forearm_01", "r_hand_00", "r_hand_01", "r_shoulder_00",
      "r_shoulder_01", "r_thigh_00", "r_thigh_01", "r_upperarm_00",
      "r_upperarm_01", "spine_00", "spine_01", "spine_prop_00",
      "spine_prop_01", "spine_prop_02", "spine_prop_03"
    };
  }

  armorSlotIndexes = new List<int> ();

  for (int i = 0; i < armorSlotAttachName.Length; i++)
  {
    armorSlotIndexes.Add(_skeleton.FindSlotIndex(armorSlotAttachName[i]));
  }
}

/// <summary>
/// Pads to at least two digits: 3 gives "character_03", 12 gives "character_12", and 123 gives
/// "character_123".
/// </summary>
private string getSkinName(int skinIndex) {
  string skinName = String.Format("character_{0:D2}", skinIndex);
  return skinName;
}

private void Awake() {
  initSkeleton ();
  initSlotIndex ();
  initSkinIndex ();
  setWeaponSkin (_weaponSkinIndex);
  setArmorSkin (_armorSkinIndex);
}

/// <summary>
/// Tries SkeletonAnimation first, then SkeletonAnimator. If neither is present, _skeleton stays
/// null and every skin change returns early.
/// </summary>
private void initSkeleton()
{
  if (_skeleton != null) {
    return;
  }

  SkeletonAnimation spineComponent = GetComponent<SkeletonAnimation>();
  if (spineComponent != null) {
    _skeleton = spineComponent.skeleton;
  }

  if (_skeleton != null) {
    return;
  }

  SkeletonAnimator animatorComponent = GetComponent<SkeletonAnimator>();
  if (animatorComponent != null) {
    _skeleton = animatorComponent.skeleton;
  }
}

private void initSkinIndex()
{
  if (_weaponSkinIndex <= 0) {
    _weaponSkinIndex = 1;
  }

  if (_armorSkinIndex <= 0) {
    _armorSkinIndex = 1;
  }
}

private void setWeaponSkin(int skinIndex) {
  if (currentWeaponSkinIndex == skinIndex) {
    return;
  }

  // This check comes after the index comparison and before the index is recorded, so a skin asked
  // for while there is no skeleton is applied later, once a skeleton exists.
  if (_skeleton == null) {
    return;
  }

  currentWeaponSkinIndex = skinIndex;
  string skinName = getSkinName (skinIndex);
  // If no skin has this name, FindSkin's result makes copySlotAttachments return at once, so the
  // clone is applied without any weapon changes.
  Skin skin = _skeleton.data.FindSkin (skinName);

  Skin newSkin = cloneSkinOfSkeleton ();

  foreach (int slotIndex in weaponSlotIndexes) {
    copySlotAttachments (slotIndex, skin, newSkin);
  }

  _skeleton.SetSkin (newSkin);
}

private void setArmorSkin(int skinIndex) {
  if (currentArmorSkinIndex == skinIndex) {
    return;
  }

  if (_skeleton == null) {
    return;
  }

  currentArmorSkinIndex = skinIndex;
  string skinName = getSkinName (skinIndex);
  Skin skin = _skeleton.data.FindSkin (skinName);

  Skin newSkin = cloneSkinOfSkeleton ();

  foreach (int slotIndex in armorSlotIndexes) {
    copySlotAttachments (slotIndex, skin, newSkin);
  }
  
  _skeleton.SetSkin (newSkin);
}

/// <summary>
/// Copies every slot of the current skin into a fresh skin. If the skeleton has no current skin,
/// the result is an empty skin.
/// </summary>
private Skin cloneSkinOfSkeleton()
{
  Skin cloneSkin = new Skin("newSkin");

  if (_skeleton == null) {
    return cloneSkin;
  }

  Skin skin = _skeleton.skin;
  ExposedList slots = _skeleton.slots;

  foreach (Slot slot in slots) {
    int slotIndex = _skeleton.FindSlotIndex (slot.data.name);
    if (slotIndex < 0) {
      continue;
    }

    this.copySlotAttachments (slotIndex, skin, cloneSkin);
  }

  return cloneSkin;
}

private void copySlotAttachments(int slotIndex, Skin srcSkin, Skin dstSkin)
{
  if (srcSkin == null) {
    return;
  }

  List<string> attachmentNames = new List<string>();
  // Collects every attachment name this slot has in the source skin. Adding them to dstSkin under
  // the same key replaces what the clone held for that slot.
  srcSkin.FindNamesForSlot (slotIndex, attachmentNames);

  foreach (string attachName in attachmentNames) {
    Attachment attachment = srcSkin.GetAttachment (slotIndex, attachName);
    dstSkin.AddAttachment (slotIndex, attachName, attachment);
  }
}
}

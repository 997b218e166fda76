/*
 * Reads the slot list from the skeleton data of the SkeletonUtility's renderer at start, keeps it
 * in slots and logs each slot's name and attachment name.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class SkeletonSlots : MonoBehaviour {

	SkeletonAnimation skeletonAnimation;
    SkeletonUtility skeletonUtility;
    public ExposedList<SlotData> slots;  

    public void Start()
    {
		skeletonAnimation = GetComponent<SkeletonAnimation>();
        skeletonUtility = GetComponent<SkeletonUtility>();
        SkeletonData sk = skeletonUtility.skeletonRenderer.skeletonDataAsset.GetSkeletonData(true);
        slots = sk.Slots;

        foreach(SlotData slot in slots)
        {
            Debug.Log("Slot Name: " + slot.name + "atachmentName:" + slot.AttachmentName);
        }
    }
	
}

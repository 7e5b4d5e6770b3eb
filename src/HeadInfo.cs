/*
 * Floating label over a scene object. Start finds the owner by id in BuildWorld. Each Update moves
 * the label one unit above the owner and points it the same way as the main camera. It shows name
 * and info text, up to five life markers and a scalable mask pair.
 */
using ObroRix;
using UnityEngine;

public class HeadInfo : UIBase
{
    /// <summary>
    /// Must be set before Start runs, since Start uses it to find owner.
    /// </summary>
    public int id;
    internal SceneObject owner;

    private void Start()
    {
        owner = BuildWorld.GetInstence().GetObjectID(id);
    }

    public void SetHeadInfo(string namestr,string info)
    {
        SetName(namestr);
        SetInfo(info);
    }

    public void SetName(string str)
    {
        SetMeshText("txt_name", str);
    }
    public void SetInfo(string str)
    {
        SetMeshText("txt_info", str);
    }

    public void SetLive(int curr)
    {
        // With exactly one life, no markers are shown.
        if(curr==1)
        {
            SetActive("hp_1", false);
            SetActive("hp_2", false);
            SetActive("hp_3", false);
            SetActive("hp_4", false);
            SetActive("hp_5", false);
        }
        else
        {
            SetActive("hp_1", curr > 0);
            SetActive("hp_2", curr > 1);
            SetActive("hp_3", curr > 2);
            SetActive("hp_4", curr > 3);
            SetActive("hp_5", curr > 4);
            // Above 5, all five markers stay where they were last placed.
            if (curr > 5) return;
            for (int i = 1; i < 6; i++)
            {
                if(i <=curr)
                {
                    var hpgo = GetGameObject(("hp_" + i));
                    // Markers sit 0.5 apart, centred on 0. With curr 3 they go to x -0.5, 0 and
                    // 0.5.
                    hpgo.transform.localPosition = new Vector3((i - 1) * 0.5f - (((curr - 1)) * 0.25f), 0.62f, 0.13f);
                }
               
            }
        }
      
    }

    private void Update()
    {
        if(owner!=null)
        {
            transform.position = owner.transform.position + Vector3.up;
            if (Camera.main != null)
                transform.forward = Camera.main.transform.forward;
        }

    }

    internal void ShowMask(float scale)
    {
        SetActive("mask_item", true);
        SetActive("mask_item_fill", true);
        // The fill is always 1.2 times the mask's size. For scale 1 that is 0.2 and 0.24.
        SetScale("mask_item", 0.2f * scale, 0.2f * scale, 1f);
        SetScale("mask_item_fill", 0.24f * scale, 0.24f * scale, 1f);
    }
    internal void HideMask()
    {
        SetActive("mask_item", false);
        SetActive("mask_item_fill", false);
    }
}

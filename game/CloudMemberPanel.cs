/*
 * Shows head icons for the members a carrier is picking up. Init hides every slot tagged
 * CloudMemberHeadImage, then re-shows the first memberCount slots with their heads hidden.
 * AddMember reveals the next hidden head and counts it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CloudMemberPanel : MonoBehaviour {
    private List<Image> m_HeadImages;
    private int m_CurrentCarryNum;

    public int CurrentCarryNum {
        get {
            return m_CurrentCarryNum;
        }
    }

    public void Init(int memberCount) {
        m_HeadImages = new List<Image>();
        m_CurrentCarryNum = 0;
        foreach (GameObject headImage in GameObject.FindGameObjectsWithTag("CloudMemberHeadImage")) {
            Image image = headImage.GetComponent<Image>();
            m_HeadImages.Add(image);
            headImage.transform.parent.gameObject.SetActive(false);
        }

        int index = 0;
        foreach (Image image in m_HeadImages) {
            if (index < memberCount) {
                image.transform.parent.gameObject.SetActive(true);
                image.gameObject.SetActive(false);
            }
            index++;
        }


    }

    public void AddMember() {
        foreach (Image image in m_HeadImages) {
            // activeSelf ignores the parent, so the candidates are the heads Init switched off
            // (the first memberCount) and any already inactive in the scene. When none are left,
            // the count stays the same.
            if (!image.gameObject.activeSelf) {
                image.gameObject.SetActive(true);
                m_CurrentCarryNum++;
                break;
            }
        }
    }

    void OnDestroy() {
        m_CurrentCarryNum = 0;
        m_HeadImages?.Clear();
        m_HeadImages = null;
    }
}

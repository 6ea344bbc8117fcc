/*
 * Animates a page turn by driving a shader's _Flip value from 1 to -1 on NGUI textures. NextPage
 * starts the UpdateNextPage coroutine, which lowers m_pgRate over m_effectTimeMax seconds, then
 * calls CompNurie and messages the sender with OnReturnSendMessage. OnRenderObject pushes the
 * current rate into the materials through UpdateMaterial and moves to the next material in each
 * array whenever the rate changed. Meanwhile Update moves a shadow object along the page's
 * diagonal during the turn.
 */
using UnityEngine;
using System.Collections;

namespace pack6_item1
{
    public class NextPageController : MonoBehaviour
    {
        [SerializeField]
        private Nurie m_nurie;

        //---

        [SerializeField]
        [Space(15)]
        private GameObject   m_pageTexture;

        [SerializeField]
        private Texture2D    m_pageUnderside;

        [SerializeField]
        private Material[]  m_pageMaterial;
        private int         m_pageMaterialIndex = 0;

        [SerializeField]
        [Space(15)]
        private float m_effectTimeMax = 2.0f;

        [SerializeField]
        [Space(15)]
        private GameObject   m_page2Texture;

        [SerializeField]
        private Material[]  m_page2Material;
        private int         m_page2MaterialIndex = 0;


        [SerializeField]
        [Space(15)]
        private GameObject  m_shadowObj;

        /// <summary>
        /// 1 means unturned and -1 fully turned; the shadow shows only for values strictly between
        /// them.
        /// </summary>
        private float   m_pgRate = 1.0f;

        private float   m_pgRateOld;

        private UITexture       m_uitex;
        private UITexture       m_uitex2;
        private Material        m_uitex2Material;
        /// <summary>
        /// While false, the second texture shows the flip material instead of its own stored
        /// material.
        /// </summary>
        private bool            m_uitex2MaterialFlag = true;


        //---

        public void InitPage()
        {
            m_pgRate = 1.0f;
            UpdateMaterial();
        }

        /// <summary>
        /// go receives OnReturnSendMessage after the turn completes.
        /// </summary>
        private void NextPage(GameObject go)
        {
            StartCoroutine(UpdateNextPage(go));
        }

        private IEnumerator UpdateNextPage(GameObject re)
        {
            m_pgRate = 1.0f;
            m_uitex2MaterialFlag = false;

            yield return null;

            // Example: with m_effectTimeMax 2, at time 0.5 t is 0.25 and the rate is 0.5; the loop
            // exits before t reaches 1, so the following lines set the exact end value.
            for (float time = 0.0f; time < m_effectTimeMax; time += Time.deltaTime)
            {
                var t = time / m_effectTimeMax;
                m_pgRate = Mathf.Clamp( Mathf.Lerp(1.0f, -1.0f, t), -1.0f, 1.0f);
                yield return null;
            }

            m_pgRate = -1.0f;
            m_uitex2MaterialFlag = true;

            // Runs only once the rate is fixed at -1 and the second texture is set to get its
            // stored material back on the next render.
            if (m_nurie != null)
            {
                m_nurie.CompNurie();
            }

            yield return null;

            // DontRequireReceiver stops Unity from logging an error when the sender has no
            // OnReturnSendMessage handler.
            re.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
        }

        private void Start()
        {
            UpdateMaterial();
        }

        private void Update()
        {
            if (m_shadowObj != null && m_uitex != null)
            {
                float wkWid = m_uitex.width / 2.0f;
                float wkHsi = m_uitex.height / 2.0f;

                if (m_pgRate <= -1.0f || 1.0f <= m_pgRate)
                {
                    if (m_shadowObj.activeSelf) m_shadowObj.SetActive(false);   // OFF
                }
                else
                {
                    if (!m_shadowObj.activeSelf) m_shadowObj.SetActive(true);   // ON

                    // Maps rate 1..-1 to 0..1, moving the shadow from (width/2, -height/2) to
                    // (-width/2, height/2); rate 0 puts it at the centre.
                    float wkLer = Mathf.Clamp01((-m_pgRate + 1.0f) * 0.5f);
                    m_shadowObj.transform.localPosition = new Vector3(Mathf.Lerp( wkWid, -wkWid, wkLer), Mathf.Lerp(-wkHsi, wkHsi, wkLer), 0.0f);
                }
            }

        }

        private void UpdateMaterial()
        {
            if (m_uitex == null)
            {
                // m_pageTexture is required here, while the second page is optional.
                m_uitex = m_pageTexture.GetComponent<UITexture>();
            }
            if (m_uitex2 == null && m_page2Texture != null)
            {
                m_uitex2 = m_page2Texture.GetComponent<UITexture>();
                // Stores the second texture's own material so it can be put back once the turn is
                // over.
                m_uitex2Material = m_uitex2.material;
            }

            if (m_uitex != null)
            {
                // Writes the rate and underside texture into the current material before assigning
                // it.
                m_pageMaterial[m_pageMaterialIndex].SetFloat("_Flip", m_pgRate);
                m_pageMaterial[m_pageMaterialIndex].SetTexture("_PageTex", m_pageUnderside); 
                m_uitex.material = m_pageMaterial[m_pageMaterialIndex];
             }

            if (m_uitex2 != null)
            {
                m_page2Material[m_page2MaterialIndex].SetFloat("_Flip", m_pgRate);
                m_page2Material[m_page2MaterialIndex].SetTexture("_PageTex", m_pageUnderside); 

                if (m_uitex2MaterialFlag && m_uitex2Material != null)
                {
                    m_uitex2.material = m_uitex2Material;
                }
                else
                {
                    m_uitex2.material = m_page2Material[m_page2MaterialIndex];
                }
            }
        }

        private void OnRenderObject()
        {
            UpdateMaterial();

            // When the rate moved since the last render, the next material in each array is used,
            // wrapping to 0: with three materials the index runs 0, 1, 2, 0.
            if (!Mathf.Approximately(m_pgRate, m_pgRateOld))
            {
                ++m_pageMaterialIndex;
                if (m_pageMaterialIndex >= m_pageMaterial.Length)
                {
                    m_pageMaterialIndex = 0;
                }
                ++m_page2MaterialIndex;
                if (m_page2MaterialIndex >= m_page2Material.Length)
                {
                    m_page2MaterialIndex = 0;
                }
            }

            m_pgRateOld = m_pgRate;
        }

    }
}

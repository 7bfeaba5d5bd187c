using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[ExecuteInEditMode]
[AddComponentMenu("2DxFX/Standard/Distortion")]
public class _2dxFX_Distortion : MonoBehaviour{
    [HideInInspector]public Material ForceMaterial;
    string shader = "2DxFX/Standard/Distortion";


	[HideInInspector]public bool ActiveChange=true;
    [HideInInspector] public bool AutoPlayWaveX = false;
    [HideInInspector] public bool AutoPlayWaveY = false;

    [HideInInspector] public bool AutoRandom = false;
	
    [Range(0,1),HideInInspector]public float _Alpha=1;

    //紋路的大小
    [Range(0,128),HideInInspector]public float _OffsetX=10.0F;
    [Range(0,128),HideInInspector]public float _OffsetY=10.0F;

    //紋路出現方式
    [Range(0,1),HideInInspector]public float _DistanceX=0.03f;
    [Range(0,1),HideInInspector]public float _DistanceY=0.03f;
    
    // 波動計量
    [Range(0, 6.28f), HideInInspector]public float _WaveTimeX=0.16F;
    [Range(0, 6.28f), HideInInspector]public float _WaveTimeY=0.12f;

    [Range(0, 5),HideInInspector]public float AutoPlaySpeedX = 5;
    [Range(0,50),HideInInspector]public float AutoPlaySpeedY = 5;
    [Range(0, 50), HideInInspector]public float AutoRandomRange = 10;

    [HideInInspector] public int ShaderChange = 0;// 在運行時檢查是否被改變,因為正常情況下無法用Inspector.. 只能用int來判斷了.....
    //-----------------------------------------
    // private
    private Material tempMaterial;
    private Material defaultMaterial;
    private Image m_Image;
    private SpriteRenderer m_SpriteR;
    //-----------------------------------------
    void Awake()
    {
        if (gameObject.GetComponent<Image>())
        {
            m_Image = gameObject.GetComponent<Image>();
        }
        else
        {
            m_SpriteR = GetComponent<SpriteRenderer>();
            if (!m_SpriteR)
            {
                Destroy(this);
            }
        }
    }

    void Start()
    {
        ShaderChange = 0;
    }
    //----------------
    //  工具用
    public void CallUpdate(){
        Update();
        }
    //----------------
    void Update()
    {
        // 檢查Shader是否被改變
        if (ShaderChange == 0 && ForceMaterial != null)
        {
            ShaderChange = 1;
            if (tempMaterial != null) { DestroyImmediate(tempMaterial); }
            // change
            #if UNITY_EDITOR
            if (m_SpriteR)
            {
                m_SpriteR.sharedMaterial = ForceMaterial;
            }
            else if (m_Image)
            {
                m_Image.material = ForceMaterial;
            }
			#else
			if (m_SpriteR){
			m_SpriteR.sharedMaterial = ForceMaterial;

			}else if (m_Image){
			m_Image.material = ForceMaterial;
			}
			#endif

            ForceMaterial.hideFlags = HideFlags.None;
            ForceMaterial.shader = Shader.Find(shader);
        }
        

        // restore
        if (ForceMaterial == null && ShaderChange == 1)
        {
            if (tempMaterial != null) { DestroyImmediate(tempMaterial); }
            tempMaterial = new Material(Shader.Find(shader));
            tempMaterial.hideFlags = HideFlags.None;
            #if UNITY_EDITOR
            if (m_SpriteR)
            {
                m_SpriteR.sharedMaterial = tempMaterial;
            }
            else if (m_Image)
            {
                m_Image.material = tempMaterial;
            }
			#else
			if (m_SpriteR){
			m_SpriteR.sharedMaterial = tempMaterial;}
			else if (m_Image){
			m_Image.material = tempMaterial;
			}
			#endif
            ShaderChange = 0;
        }

        if (ActiveChange)
        {
            if (m_SpriteR)
            {
                // Push Updates
                m_SpriteR.sharedMaterial.SetFloat("_Alpha", 1f - _Alpha);
                m_SpriteR.sharedMaterial.SetFloat("_OffsetX", _OffsetX);
                m_SpriteR.sharedMaterial.SetFloat("_OffsetY", _OffsetY);
                m_SpriteR.sharedMaterial.SetFloat("_DistanceX", _DistanceX);
                m_SpriteR.sharedMaterial.SetFloat("_DistanceY", _DistanceY);
                m_SpriteR.sharedMaterial.SetFloat("_WaveTimeX", _WaveTimeX);
                m_SpriteR.sharedMaterial.SetFloat("_WaveTimeY", _WaveTimeY);

            }
            else if (m_Image)
            {
                // Push Updates
                m_Image.material.SetFloat("_Alpha", 1f - _Alpha);
                m_Image.material.SetFloat("_OffsetX", _OffsetX);
                m_Image.material.SetFloat("_OffsetY", _OffsetY);
                m_Image.material.SetFloat("_DistanceX", _DistanceX);
                m_Image.material.SetFloat("_DistanceY", _DistanceY);
                m_Image.material.SetFloat("_WaveTimeX", _WaveTimeX);
                m_Image.material.SetFloat("_WaveTimeY", _WaveTimeY);
            }

            // Pulse X
            float deltaTime;
            if (AutoRandom)
            {
                deltaTime = ((Random.Range(1f, AutoRandomRange)) / 5) * Time.deltaTime;
            }
            else
            {
                deltaTime = Time.deltaTime;
            }



            // Offset
            if (AutoPlayWaveX)
            {
                _WaveTimeX += (AutoPlaySpeedX) * deltaTime;
            }

            // Offset
            if (AutoPlayWaveY)
            {
                _WaveTimeY += (AutoPlaySpeedY) * deltaTime;
            }

            if (_WaveTimeX > 6.28f)
            {
                _WaveTimeX = 0;
            }

            if (_WaveTimeY > 6.28f)
            {
                _WaveTimeY = 0;
            }
        }

    }


    // Disabled Destroyed Restore Defaults
    void OnDestroy()
    {
        if (m_Image && m_Image == null) { m_Image = gameObject.GetComponent<Image>(); }
        if (tempMaterial != null) { DestroyImmediate(tempMaterial); }
        // Restore
        if (!Application.isPlaying && Application.isEditor)
        {
            if (gameObject.activeSelf && defaultMaterial != null)
            {
                if (m_SpriteR)
                {
                    m_SpriteR.sharedMaterial = defaultMaterial;
                    m_SpriteR.sharedMaterial.hideFlags = HideFlags.None;
                }
                else if (m_Image)
                {
                    m_Image.material = defaultMaterial;
                    m_Image.material.hideFlags = HideFlags.None;
                }
            }
        }
    }
    // Restore
    void OnDisable()
    {
        if (m_Image && m_Image == null) { m_Image = gameObject.GetComponent<Image>(); }
        if (gameObject.activeSelf && defaultMaterial != null)
        {
            if (m_SpriteR)
            {
                m_SpriteR.sharedMaterial = defaultMaterial;
                m_SpriteR.sharedMaterial.hideFlags = HideFlags.None;
            }
            else if (m_Image)
            {
                m_Image.material = defaultMaterial;
                m_Image.material.hideFlags = HideFlags.None;
            }
        }
    }
    // Active
    void OnEnable()
    {
        if (m_Image && m_Image == null) { m_Image = gameObject.GetComponent<Image>(); }
        // default from editor or new
        if (defaultMaterial == null)
        {
            defaultMaterial = new Material(Shader.Find("Sprites/Default"));
        }
        // No material set use default
        if (ForceMaterial == null)
        {
            ActiveChange = true;
            if (tempMaterial != null) { DestroyImmediate(tempMaterial); }
            tempMaterial = new Material(Shader.Find(shader));

            #if UNITY_EDITOR
            tempMaterial.hideFlags = HideFlags.DontSave;
            #else
            tempMaterial.hideFlags = HideFlags.None;
            #endif

            if (m_SpriteR)
            {
                m_SpriteR.sharedMaterial = tempMaterial;
            }
            else if (m_Image)
            {
                m_Image.material = tempMaterial;
            }
        }
        else
        {
            ForceMaterial.shader = Shader.Find(shader);
            ForceMaterial.hideFlags = HideFlags.None;
            if (m_SpriteR)
            {
                m_SpriteR.sharedMaterial = ForceMaterial;
            }
            else if (m_Image)
            {
                m_Image.material = ForceMaterial;
            }
        }
    }
}

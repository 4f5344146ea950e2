/*
 * Animates a training result over six ability bars, one ability at a time. set(HorseData) resets
 * the bars to a horse's values, and set(ref Result) loads the previous values and per-ability
 * deltas. start() then begins the state machine that Update drives: a pause, a climb or fall at
 * five points per second, and a short fade before the next changed ability. values_, nexts_, subs_
 * and ups_ are shared by those steps and indexed by index_. A click outside the pause calls
 * skip(), which jumps every remaining ability to its final value and ends.
 */
using System;
using UnityEngine;

public class TrainingResultPanel : MonoBehaviour {

    public GameObject trainLevelUpEffectPrefab_;
    public GameObject trainBarEffectPrefab_;

    public UIProgressBar[] abilityBars_;    //桁の切り替わりを行うバーたち.
    /// <summary>
    /// Quarter-step bars under each ability; set(ref Result) swaps in the blue bar for an ability
    /// that falls, and set(HorseData) restores the originals from tmpBars_.
    /// </summary>
    public UIProgressBar[] subBars_;
    public UIProgressBar[] blueSubBars_;
    public UIProgressBar[] effectBars_;     //他のバーを隠すためのバー.

    public SpriteRoot subBarEffect_;
    public SimpleSprite subBarEffect2_;
    public TrainingLegType legType_;    //足質の適正.
    public GameObject perticleEffectPrefab_;

    public GameObject hoese_para_up_;   //パラメータが増加する際のSE.
    public GameObject levelUpSE_;

    private float[] values_;	//内部の値.
    private float[] nexts_;	//最終的な値.
    /// <summary>
    /// Kept in the range 0 to SubBarResolution: each ability point adds 1, so the sub-bar fills
    /// every four points and then wraps.
    /// </summary>
    private float[] subs_;	//バーの表示用の値.
    /// <summary>
    /// The sign picks the path: zero is skipped by nextIndex, positive rises, negative falls.
    /// </summary>
    private int[] ups_;		//増減量.

    private GameObject barDownSE_;  //下がるパラメータのSE.
    private AudioFadeEffect audioFade_;    //ポーズ出来ないオーディオをフェードして停止させる.

    /// <summary>
    /// Ability being animated; NumAbilities means none remain.
    /// </summary>
    private int index_;

    private State state_;
    /// <summary>
    /// Timer for the current state's wait, reset to zero on each state change.
    /// </summary>
    private float count_;
    /// <summary>
    /// Time left before the next sound replay; it starts at zero, so the first animated frame plays
    /// at once.
    /// </summary>
    private float soundCount_;
    /// <summary>
    /// Position for the next level-up effect; its z is lowered after each one and restored in
    /// start().
    /// </summary>
    private Vector3 effectOffset_;

    private GameObject perticleEffect_;

    private enum State
    {
        Init,
        PreUpdate,
        Update,
        UpdateWait,
        End,
    };
    private const int NumAbilities = 6;
    /// <summary>
    /// Scales an ability value to a bar fill, so 127 fills the bar and 64 fills about half.
    /// </summary>
    private const float InvMaxAbilityValue = 1f / 127f;
    public const int SubBarResolution = 4;
    private const float FloatSubBarResolution = (float)SubBarResolution;
    public const float InvSubBarResolution = 1f / (float)SubBarResolution;
    private const float SoundTime = 0.15f;
    private const float DownSoundTime = 0.2f;
    private const float AnimUnit = 5f;
    private const float AnimWaitRow = 0.2f;
    private const float InvAnimWaitRow = 1f / AnimWaitRow;
    private const float AnimWaitPre = 0.6f;
    private static readonly Vector3 EffectOffset = new Vector3( 346f, 0f, -0.8f );
    public static readonly Vector3 LocalPosition = new Vector3( -80f, 10f, -0.4f );

    /// <summary>
    /// Arrays are sized from abilityBars_, but loops elsewhere run NumAbilities times, so every bar
    /// array needs at least six entries.
    /// </summary>
    void Awake()
    {
        index_ = 0;
        values_ = new float[abilityBars_.Length];
        nexts_ = new float[abilityBars_.Length];
        subs_ = new float[abilityBars_.Length];
        ups_ = new int[abilityBars_.Length];
        state_ = State.Init;
        // Click-to-skip stays off until start() finds an ability to animate.
        GetComponent<Collider>().enabled = false;
        legType_.gameObject.SetActive( false );
        subBarEffect_.gameObject.SetActive(false);
        perticleEffect_ = null;
    }

    private UIProgressBar[] tmpBars_ = null;
    /// <summary>
    /// Resets the panel to show a horse with no change in progress: it undoes the blue-bar swap,
    /// clears effects from an earlier run and returns to Init.
    /// </summary>
    public void set(_NetTask.HorseData horseData)
    {
        // The original subBars_ references are cached on the first call, so later calls can
        // restore entries that set(ref Result) replaced.
        if( tmpBars_ == null )
        {
            tmpBars_ = new UIProgressBar[abilityBars_.Length];
            for( int i=0; i<NumAbilities; i++ )
            {
                tmpBars_[i] = subBars_[i];
            }
        }

        values_[0] = horseData.mStart;
        values_[1] = horseData.mCorner;
        values_[2] = horseData.mBox;
        values_[3] = horseData.mCompe;
        values_[4] = horseData.mTenac;
        values_[5] = horseData.mAgility;

        for( int i=0; i<NumAbilities; i++ )
        {
            nexts_[i] = values_[i];
            abilityBars_[i].Value = InvMaxAbilityValue * values_[i];
            // The sub-bar shows (value + 1) mod 4 quarters, and the 0.1 absorbs float error before
            // truncation: 10 gives 11 % 4 = 3, a three-quarter bar, and 9.95 also gives 3.
            subs_[i] = (((int)(values_[i] + 0.1f)) + 1) % SubBarResolution;
            subBars_[i] = tmpBars_[i];
            subBars_[i].Value = InvSubBarResolution * subs_[i];
            subBars_[i].gameObject.SetActive( true );
            blueSubBars_[i].gameObject.SetActive( false );
            effectBars_[i].gameObject.SetActive( true );
            // Glows made by createBarEffect in an earlier run are children of the effect bar and
            // are destroyed here.
            TrainAbilityBarEffect eff = effectBars_[i].gameObject.GetComponentInChildren<TrainAbilityBarEffect>();
            if( null != eff )
            {
                UnityEngine.Object.Destroy( eff.gameObject );
            }
            // Re-enables the renderer that the falling path hides, then hides the whole bar.
            effectBars_[i].gameObject.GetComponent<Renderer>().enabled = true;
            effectBars_[i].gameObject.SetActive( false );
        }
        if ( null != audioFade_)
        {
            UnityEngine.Object.Destroy( audioFade_.gameObject );
            audioFade_ = null;
        }
        subBarEffect_.gameObject.SetActive( true );
        // Particle children under the sub-bar glow, from initPerticle, are removed.
        ParticleSystem[] particles = subBarEffect_.gameObject.GetComponentsInChildren<ParticleSystem>();
        if (particles != null)
        {
            foreach (ParticleSystem part in particles)
            {
                UnityEngine.Object.Destroy( part.gameObject );
            }
        }
        // Both renderers may have been turned off by skipOne or updateOneEnd.
        subBarEffect_.gameObject.GetComponent<Renderer>().enabled = true;
        subBarEffect2_.gameObject.GetComponent<Renderer>().enabled = true;
        subBarEffect_.gameObject.SetActive( false );
        legType_.set( horseData.mLegType, horseData.mLegType );
        legType_.gameObject.SetActive( true );

        state_ = State.Init;
        GetComponent<Collider>().enabled = false;
        index_ = 0;
        subBarEffect_.gameObject.SetActive( false );
        ObjectUtil.destroyGameObject( ref perticleEffect_ );
        perticleEffect_ = null;
    }

    /// <summary>
    /// Loads a result: values_ gets the old values, nexts_ the old value plus the delta, and ups_
    /// the delta. Call before start().
    /// </summary>
    public void set(ref TrainingResult.Result result)
    {
        values_[0] = result.prevStart_;
        values_[1] = result.prevCorner_;
        values_[2] = result.prevBox_;
        values_[3] = result.prevCompe_;
        values_[4] = result.prevTenac_;
        values_[5] = result.prevAgility_;

        nexts_[0] = result.prevStart_ + result.start_;
        nexts_[1] = result.prevCorner_ + result.corner_;
        nexts_[2] = result.prevBox_ + result.box_;
        nexts_[3] = result.prevCompe_ + result.compe_;
        nexts_[4] = result.prevTenac_ + result.tenac_;
        nexts_[5] = result.prevAgility_ + result.agility_;

        ups_[0] = result.start_;
        ups_[1] = result.corner_;
        ups_[2] = result.box_;
        ups_[3] = result.compe_;
        ups_[4] = result.tenac_;
        ups_[5] = result.agility_;

        for( int i=0; i<NumAbilities; i++ )
        {
            abilityBars_[i].Value = InvMaxAbilityValue * values_[i];
            subs_[i] = (((int)(values_[i] + 0.1f)) + 1) % SubBarResolution;
            // A rise is drawn over the normal sub-bar through subBarEffect_; a fall shows the blue
            // sub-bar instead.
            if (ups_[i] >= 0)
            {
                subBars_[i].gameObject.SetActive( true );
                subBars_[i].Value = InvSubBarResolution * subs_[i];
                blueSubBars_[i].gameObject.SetActive( false );
            }
            else
            {
                subBars_[i].gameObject.SetActive(false);
                blueSubBars_[i].gameObject.SetActive(true);
                blueSubBars_[i].Value = InvSubBarResolution * subs_[i];
                // From here on subBars_[i] is the blue bar, so updateOne, updateOneEnd and skipOne
                // move it without checking the sign again.
                subBars_[i] = blueSubBars_[i];
            }
            // Effect bars start empty; updateOneEnd or skipOne fill them when their ability
            // finishes.
            effectBars_[i].Value = 0.0f;
            effectBars_[i].gameObject.SetActive( true );
        }
        legType_.set( result.prevLegType_, result.legType_ );
        legType_.gameObject.SetActive(true);

        subBarEffect_.gameObject.GetComponent<Renderer>().material = legType_.legTypeMaterial_;
        subBarEffect_.gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts playback after set(ref Result). If every delta is zero, nextIndex leaves index_ at 6
    /// and the panel ends at once with the collider off. Otherwise clicks are enabled and the first
    /// changed ability enters PreUpdate.
    /// </summary>
    public void start()
    {
        GetComponent<UIButton>().SetValueChangedDelegate( OnClick );
        count_ = 0.0f;
        soundCount_ = 0.0f;
        audioFade_ = null;
        effectOffset_ = EffectOffset;
        AudioDB db = GameContext.instance.mAudioDB;
        barDownSE_ = db.get(AudioDB.Category.System, (int)AudioDB.System.reliance_down).gameObject;
        nextIndex();
        if (NumAbilities <= index_)
        {
            GetComponent<Collider>().enabled = false;
            state_ = State.End;
        }
        else
        {
            GetComponent<Collider>().enabled = true;
            state_ = State.PreUpdate;
            initPreUpdate();
        }
    }

    public void startLegType()
    {
        legType_.start();
    }

    public bool isFinish()
    {
        return state_ == State.End;
    }

    public bool isLegTypeFinish()
    {
        return legType_.isFinish();
    }

    /// <summary>
    /// For a rise, the glow is parented to the current sub-bar and cropped to its fill, and the
    /// sub-bar is hidden, so updateOne can draw progress on the glow alone.
    /// </summary>
    private void initPreUpdate()
    {
        if (ups_[index_] >= 0)
        {
            //SubBarEffect(サブバーの光)を適切な位置に合わせる.
            Vector3 localPos = new Vector3(0.0f,0.0f,-0.2f);
            subBarEffect_.gameObject.SetActive( true );
            subBarEffect_.transform.parent = subBars_[index_].transform;
            subBarEffect_.transform.localScale = Vector3.one;
            subBarEffect_.transform.localPosition = localPos;
            subBarEffect_.SetColor( Color.white );
            float val = InvSubBarResolution * subs_[index_];

            subBarEffect_.TruncateRight( val );
            subBarEffect2_.TruncateRight( val );

            subBars_[index_].gameObject.GetComponent<Renderer>().enabled = false;
        }

        state_ = State.PreUpdate;
    }

    /// <summary>
    /// Places the emitter at the right edge of the cropped glow with offset = (fill - 0.5) * width,
    /// so a 0.75 fill on a 100-wide glow gives 25.
    /// </summary>
    private void initPerticle()
    {
        float val = InvSubBarResolution * subs_[index_];
        float offset = (-0.5f + val) * subBarEffect_.width;
        perticleEffect_ = GameObject.Instantiate(perticleEffectPrefab_ ) as GameObject;
        perticleEffect_.transform.parent = subBarEffect_.transform;
        perticleEffect_.transform.localScale = Vector3.one;
        perticleEffect_.transform.localPosition = new Vector3( offset, 0.0f, -1.0f );
    }

    /// <summary>
    /// Advances index_ to the next ability with a nonzero delta, starting with the current one, or
    /// to NumAbilities if none is left.
    /// </summary>
    private void nextIndex()
    {
        while (index_ < NumAbilities)
        {
            if (ups_[index_] != 0)
                break;
            ++index_;
        }
    }

    /// <summary>
    /// True once values_ has reached nexts_ in the direction of the delta.
    /// </summary>
    private bool isUpdateOneEnd()
    {
        if (ups_[index_] > 0)
            return nexts_[index_] <= values_[index_];
        else
            return nexts_[index_] >= values_[index_];
    }

    /// <summary>
    /// Init and End do nothing. PreUpdate waits 0.6 s, and Update runs until isUpdateOneEnd, then
    /// finishes that ability and looks for the next. UpdateWait fades the glow over 0.2 s before
    /// moving on.
    /// </summary>
    void Update()
    {
        switch (state_)
        {
            case State.PreUpdate:
                count_ += Time.deltaTime;
                if (count_ >= AnimWaitPre)
                {
                    // Only a rise gets particles; updateOne moves them each frame.
                    if( ups_[index_] > 0 )
                    {
                        initPerticle();
                    }
                    count_ = 0.0f;
                    state_ = State.Update;
                }
                break;

            case State.Update:
                updateOne();
                if (isUpdateOneEnd())
                {
                    count_ = 0.0f;
                    updateOneEnd();
                    // index_ advances here so the UpdateWait check can see whether any ability
                    // remains.
                    ++index_;
                    nextIndex();
                    state_ = State.UpdateWait;
                }
                break;

            case State.UpdateWait:
                count_ += Time.deltaTime;

                // Alpha falls linearly from 1 to 0 over AnimWaitRow; after 0.1 s it is 0.5.
                float alpha = Mathf.Clamp01(1f - InvAnimWaitRow * count_);
                Color color = Color.white;
                color.a = alpha;
                subBarEffect_.SetColor(color);

                if (count_ >= AnimWaitRow)
                {
                    count_ = 0.0f;
                    soundCount_ = 0.0f;
                    if (NumAbilities <= index_)
                    {
                        GetComponent<Collider>().enabled = false;
                        state_ = State.End;
                    }
                    else
                    {
                        initPreUpdate();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Moves the current ability AnimUnit points per second toward its target, keeps subs_ in step
    /// and replays a sound at fixed intervals.
    /// </summary>
    private void updateOne()
    {
        if (ups_[index_] >= 0)
        {
            //The updating value ups bar's value

            float diff = AnimUnit * Time.deltaTime;
            // Clamping to nexts_ stops the last frame from overshooting, and diff is recomputed
            // from the clamped value so subs_ gets only the real step.
            float val = Mathf.Clamp(values_[index_] + diff, 0.0f, nexts_[index_]);
            diff = val - values_[index_];
            values_[index_] = val;
            subs_[index_] += diff;
            // Each full sub-bar adds a level-up effect: going from 10 to 13, subs_ runs from 3
            // past 4 at value 11, wraps and ends at 2.
            if (subs_[index_] >= SubBarResolution)
            {
                subs_[index_] -= SubBarResolution;
                createLevelUpEffect();
            }

            float realVal = InvSubBarResolution * subs_[index_];
            subBarEffect_.TruncateRight( realVal );
            subBarEffect2_.TruncateRight( realVal );
            float offset = (realVal - 0.5f) * subBarEffect_.width;
            // The emitter follows the right edge of the cropped glow.
            perticleEffect_.transform.localPosition = new Vector3( offset, 0.0f, -1.0f );

            // The rising sound restarts every 0.15 s, and stopSE fades out the previous one first.
            soundCount_ -= Time.deltaTime;
            if (soundCount_ <= 0.0f)
            {
                soundCount_ += SoundTime;
                stopSE();
                playSE();
            }
        }
        else
        {
            //The downing value is subs_ bar's value
            float diff = AnimUnit * Time.deltaTime;
            // Max keeps the value from going below the target; if subs_ drops below zero, one full
            // sub-bar is added back.
            float val = Mathf.Max(values_[index_] - diff, nexts_[index_]);
            diff = values_[index_] - val;
            values_[index_] = val;
            subs_[index_] -= diff;
			if (subs_ [index_] < 0f)
			{
				//桁を一つ戻す
				subs_ [index_] += SubBarResolution;
			}
            // Here subBars_[index_] is the blue bar swapped in by set(ref Result).
            subBars_[index_].Value = InvSubBarResolution * subs_[index_];

            soundCount_ -= Time.deltaTime;
            if (soundCount_ <= 0.0f)
            {
                soundCount_ += DownSoundTime;
                stopSE();
                playDownSE();
            }
        }
    }

    /// <summary>
    /// Each call spawns a new sound object under the panel and keeps its fade controller in
    /// audioFade_ for stopSE.
    /// </summary>
    private void playSE()
    {
        //Play SubBarEffect
        GameObject seObj = UnityEngine.Object.Instantiate(hoese_para_up_) as GameObject;
        seObj.transform.parent = this.transform;
        audioFade_ = seObj.AddComponent<AudioFadeEffect>();
        audioFade_.play( false );
    }

    private void playDownSE()
    {
        GameObject seObj = UnityEngine.Object.Instantiate(barDownSE_) as GameObject;
        seObj.transform.parent = this.transform;
        // The falling sound starts 0.11 s into its clip at 0.6 pitch and 0.9 volume.
        seObj.GetComponent<AudioSource>().time = 0.11f;
        seObj.GetComponent<AudioSource>().pitch = 0.6f;
        seObj.GetComponent<AudioSource>().volume = 0.9f;
        audioFade_ = seObj.AddComponent<AudioFadeEffect>();
        audioFade_.play( false );
    }

    /// <summary>
    /// Fades out and releases the current sound; with a null audioFade_ it does nothing.
    /// </summary>
    private void stopSE()
    {
        if( null != audioFade_ )
        {
            //ポーズメニューを出せないオーディオはポーズに反応しない.
            audioFade_.set( 0.1f, 1.0f );
            audioFade_.stop( true );
            audioFade_ = null;
        }
    }

    /// <summary>
    /// Finalises the current ability: shows the sub-bar at its last fill and settles the main and
    /// effect bars, which play opposite roles for rises and falls.
    /// </summary>
    private void updateOneEnd()
    {
        subBars_[index_].gameObject.GetComponent<Renderer>().enabled = true;
        float val = InvSubBarResolution * subs_[index_];
        subBars_[index_].Value = val;

        if( ups_[index_]>=0 )
        {
            // For a rise, the effect bar is drawn at the new value over the unchanged ability bar,
            // and a glow is spawned across its fill.
            float val2 = InvMaxAbilityValue * values_[index_];
            effectBars_[index_].Value = val2;

            subBarEffect2_.gameObject.GetComponent<Renderer>().enabled = false;

            if (null != perticleEffect_)
            {
                perticleEffect_.GetComponent<ParticleSystem>().emissionRate = 0.0f;
                perticleEffect_ = null;
            }

            createBarEffect();
        }
        else
        {
            // For a fall, the effect bar keeps the old value but is hidden, and the ability bar
            // itself drops to the new value.
            effectBars_[index_].Value = abilityBars_[index_].Value;
            effectBars_[index_].gameObject.GetComponent<Renderer>().enabled = false;

            float val2 = InvMaxAbilityValue * values_[index_];
            abilityBars_[index_].Value = val2;

            subBarEffect2_.gameObject.GetComponent<Renderer>().enabled = false;
        }

        if (index_ < NumAbilities)
        {
            stopSE();
        }
    }

    /// <summary>
    /// Spawns a glow sized to the effect bar's filled part and centred on it: offset = (fill width
    /// - bar width) / 2, so a 200-wide bar at 0.5 fill gets a 100-wide glow at -50.
    /// </summary>
    private void createBarEffect()
    {
        float val = effectBars_[index_].Value;
        float width = val * effectBars_[index_].width;
        float height = effectBars_[index_].height;
        GameObject obj = UnityEngine.Object.Instantiate( trainBarEffectPrefab_ ) as GameObject;
        obj.transform.parent = effectBars_[index_].transform;
        TrainAbilityBarEffect script = obj.GetComponent<TrainAbilityBarEffect>();
        script.width_ = width;
        script.height_ = height;
        float offset = (-effectBars_[index_].width + width) * 0.5f;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3( offset, 0.0f, -0.2f );
    }

    /// <summary>
    /// Finishes every ability from index_ on, including one mid-animation, and skips those already
    /// at their targets. It then clears the glow and particles and ends.
    /// </summary>
    private void skip()
    {
        for ( ; index_ < NumAbilities; ++index_)
        {
            if (0 <= ups_[index_])
            {
                if (nexts_[index_] <= values_[index_])
                    continue;
            }
            else
            {
                if (values_[index_] <= nexts_[index_])
                    continue;
            }
            skipOne();
        }
        subBarEffect_.gameObject.SetActive(false);
        if (null != perticleEffect_)
        {
            perticleEffect_.GetComponent<ParticleSystem>().emissionRate = 0.0f;
            perticleEffect_ = null;
        }
        GetComponent<Collider>().enabled = false;
        state_ = State.End;
    }

    /// <summary>
    /// Jumps the current ability to its target, doing in one step what updateOne and updateOneEnd
    /// do over many frames.
    /// </summary>
    private void skipOne()
    {
        subBarEffect_.gameObject.GetComponent<Renderer>().enabled = false;
        if (0 <= ups_[index_])
        {
            float diff = nexts_[index_] - values_[index_];
            values_[index_] = nexts_[index_];
            effectBars_[index_].Value = InvMaxAbilityValue * values_[index_];
            subs_[index_] += diff;
            // A large delta can wrap several times but makes only one level-up effect: subs_ 3
            // with a delta of 6 gives 9, then 5, then 1.
            if( subs_[index_] >= SubBarResolution )
            {
                while (subs_[index_] >= SubBarResolution)
                {
                    subs_[index_] -= SubBarResolution;
                }
                createLevelUpEffect();
            }
            subBars_[index_].Value = InvSubBarResolution * subs_[index_];
            subBars_[index_].gameObject.GetComponent<Renderer>().enabled = true;
            createBarEffect();
        }
        else
        {
            float diff = values_[index_] - nexts_[index_];
            values_[index_] = nexts_[index_];
            effectBars_[index_].Value = abilityBars_[index_].Value;
            effectBars_[index_].gameObject.GetComponent<Renderer>().enabled = false;
            abilityBars_[index_].Value = InvMaxAbilityValue * values_[index_];
            subs_[index_] -= diff;
			// Subtracting can pass zero more than once: subs_ 1 with a fall of 6 gives -5, then
			// -1, then 3.
			if (subs_ [index_] < 0f)
			{
				//桁を一つ戻す
				while (subs_ [index_] < 0f)
				{
					subs_ [index_] += SubBarResolution;
				}
			}
            subBars_[index_].Value = InvSubBarResolution * subs_[index_];
            subBars_[index_].gameObject.GetComponent<Renderer>().enabled = true;
        }
    }

    private void createLevelUpEffect()
    {
        GameObject obj = UnityEngine.Object.Instantiate( trainLevelUpEffectPrefab_ ) as GameObject;
        obj.transform.parent = abilityBars_[index_].transform;
        obj.transform.localPosition = effectOffset_;
        TrainingLevelUpEffect script = obj.GetComponent<TrainingLevelUpEffect>();
        script.set();

        // Each later effect sits 0.1 lower in z so overlapping effects do not share a depth;
        // start() resets the offset.
        effectOffset_.z -= 0.1f;

        ObjectUtil.PlayOneShot(levelUpSE_.GetComponent<AudioSource>());
    }

    /// <summary>
    /// Clicks are ignored during the pause before an ability and otherwise skip to the end.
    /// </summary>
    private void OnClick( IUIObject obj )
    {
        if( state_ != State.PreUpdate )
        {
            skip();
        }
    }

    public void updateLegType()
    {
        legType_.update();
    }
}

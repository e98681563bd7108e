/*
 * Controls one smell cloud, made of a particle system and a collider that marks where it can be
 * treated. InitSmellCLoud must run before the other methods, since it caches both components and
 * the starting emission rate. Each DecreaseSmellCloud call lowers the emission and returns how
 * much of the range above the minimum is left. Once the rate drops below the minimum, the cloud
 * marks itself clean, raises onSmellCleaned and deactivates.
 */
using System;
using OBTAVEL;
using UnityEngine;

public class SmellsCloud : MonoBehaviour
{
    private ParticleSystem particles;

    private Collider2D treatArea;

    public System.Action<MouthStatisticType> onSmellCleaned;

    public System.Action<float> OnEmissionChanged;

    public Vector3[] StartPositions;

    #region Private fileds

    private float _startEmission;

    private float _emissionRange;
    /// <summary>
    /// Starts at 80 whatever the particle system's own starting rate is; 30 is the threshold below
    /// which the cloud counts as cleaned.
    /// </summary>
    private float _emission = 80;

    private float _minEmissionValue = 30;

    public bool IsSmells { get; private set; }

    #endregion

    #region Public Methods

    public void InitSmellCLoud()
    {
        treatArea = GetComponent<Collider2D>();
        particles = GetComponent<ParticleSystem>();
        _startEmission = particles.emission.rate.constantMax;
        _emissionRange = _startEmission - _minEmissionValue;
        IsSmells = true;
    }

    public void Begin()
    {
        treatArea.enabled = true;
        particles.Play();
    }

    public void Stop()
    {
        treatArea.enabled = false;
        particles.Stop();
    }
    #endregion

    #region Private Methods

    public float DecreaseSmellCloud()
    {
        // Falls by 15 per second. From 80 it reaches the threshold of 30 after about 3.3 seconds
        // of calls every frame.
        _emission -= Time.deltaTime * 15;
        float ansver = UpdateParticleEmission(_emission);
        if (particles.emission.rate.constantMax < _minEmissionValue)
        {
            IsSmells = false;
            AudioController.PlaySound("TreatmentEnd");
            if (onSmellCleaned != null)
            {
                onSmellCleaned(MouthStatisticType.SmellsClouds);
            }
            gameObject.SetActive(false);
        }
        return ansver;
    }

    private float UpdateParticleEmission(float emissionToSet)
    {
        particles.SetEmissionRate(emissionToSet);

        // For example, a starting rate of 80 and a current rate of 55 give (55 - 30) / (80 - 30) =
        // 0.5. The result turns negative once the rate is below the minimum.
        var ratio = particles.emission.rate.constantMax - _minEmissionValue;
        var percentageRatio = ratio/_emissionRange;

        return percentageRatio;
    }
    #endregion
}

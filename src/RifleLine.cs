/*
 * Drives a charged rifle aim. While the HUD aim input is held, two guide lines converge from a
 * spread angle toward zero; once both are within 15 degrees, the weapon may shoot, the lines turn
 * white, the camera widens and damage climbs toward the weapon's full value. Release, dash, death
 * or the countdown start reset the lines, lock shooting and set the camera narrowing back to 23.
 * Setup must be called first, and LateUpdate acts on the pressOn and backAim flags.
 */
using UnityEngine;
using System.Collections;

public class RifleLine : MonoBehaviour
{
    [HideInInspector] public Camera mainCamera;
    [HideInInspector] public Weapon weapon;
    public float aimVelocity;
    public float aimReset;
    private float aimVariationVelocity;

    [Header("Lines")] public GameObject shiny;
    public GameObject lineL;
    public GameObject lineR;
    public Transform lineLeft;
    public Transform lineRight;
    public Gradient colorWhite;
    public Gradient colorRed;
    public LineRenderer lineRendererR;
    public LineRenderer lineRendererL;
    private CharModel charModel;

    [Header("Line Position")] public bool pressOn;
    public bool backAim;
    public float valorPosition;
    public float valorPositionLeft;
    public float valorPositionRight;

    private HudManager hudManager;

    public void Setup()
    {
        StartCoroutine(IEStart());
    }

    IEnumerator IEStart()
    {
        lineL.SetActive(true);
        lineR.SetActive(true);
        hudManager = FindObjectOfType<HudManager>();

        // The lines start as mirror images: a valorPosition of 40 gives 40 on the left and -40 on
        // the right.
        valorPositionLeft = valorPosition;
        valorPositionRight = -valorPosition;
        yield return new WaitForSeconds(0.1f);

        if (weapon.photonView.isMine || PhotonNetwork.offlineMode)
        {
            // Handlers run in subscription order, so on release Shoot fires before
            // ResetLinePosition clears canShoot and damage. Input handlers are only attached for
            // the owning player or offline.
            hudManager.EndRifle += weapon.Shoot;
            hudManager.EndRifle += ResetLinePosition;
            hudManager.OnRifle += OnAIMRifle;
            hudManager.charModel.onDash += ResetLinePosition;
            hudManager.charControler.charModel.health.onDeath += ResetLinePosition;
            hudManager.countStart += ResetLinePosition;
        }

        // Damage starts at a tenth of the weapon's value, for example 100 gives 10.
        weapon.rifleDamage = weapon.weaponData.Damage / 10;

        mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        lineL.SetActive(false);
        lineR.SetActive(false);

        charModel = hudManager.charModel;

        yield return new WaitForSeconds(1);

        // After a second the object is reparented under the character with zero local rotation, so
        // the lines follow the character's facing.
        transform.parent = charModel.transform;
        transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
    }

    void LateUpdate()
    {
        if (pressOn)
        {
            AdjustAim();
        }

        if (backAim)
        {
            AdjustCam();
        }
    }

    private void AdjustAim()
    {
        // Each frame moves each line aimVelocity toward zero and clamps only after it crosses.
        // With 40 and a velocity of 3, the left value goes 37, 34 … 1, -2, and becomes 0 the next
        // frame.
        if (valorPositionLeft > 0)
        {
            valorPositionLeft -= aimVelocity;
        }
        else
        {
            valorPositionLeft = 0;
        }

        if (valorPositionRight < 0)
        {
            valorPositionRight += aimVelocity;
        }
        else
        {
            valorPositionRight = 0;
        }

        // This block repeats every frame inside the threshold. The field of view rises 0.5 per
        // frame up to 35, damage rises 10 per frame until it reaches the full value, and
        // aimVariation drops by one.
        if (valorPositionLeft < 15 && valorPositionRight > -15)
        {
            weapon.canShoot = true;
            shiny.SetActive(true);
            lineRendererR.colorGradient = colorWhite;
            lineRendererL.colorGradient = colorWhite;

            if (mainCamera.fieldOfView < 35)
            {
                mainCamera.fieldOfView += 0.5f;
            }

            if (weapon.rifleDamage < weapon.weaponData.Damage)
            {
                weapon.rifleDamage += 10;
            }

            weapon.aimVariation--;
        }

        // Once the right line sits at zero, these exact values are written every frame, overriding
        // the increments above.
        if (valorPositionRight == 0)
        {
            weapon.aimVariation = 0;
            weapon.rifleDamage = weapon.weaponData.Damage;
        }

        lineLeft.localRotation = Quaternion.Euler(0f, valorPositionLeft, 0f);
        lineRight.localRotation = Quaternion.Euler(0f, valorPositionRight, 0f);
    }

    void AdjustCam()
    {
        // The camera narrows one degree per frame; from 35 it takes twelve frames to reach 23, and
        // one more to set backAim false.
        if (mainCamera.fieldOfView > 23.0f)
        {
            mainCamera.fieldOfView -= 1;
        }
        else
        {
            mainCamera.fieldOfView = 23.0f;
            backAim = false;
        }
    }

    public void OnAIMRifle()
    {
        // Running is turned off while aiming and turned back on in ResetLinePosition.
        if (charModel != null)
        {
            charModel.running = false;
        }

        lineL.SetActive(true);
        lineR.SetActive(true);
        pressOn = true;
    }

    public void ResetLinePosition()
    {
        if (charModel != null)
        {
            charModel.running = true;
        }


        backAim = true;
        shiny.SetActive(false);
        // aimVariation restarts at aimReset and is lowered again each frame the lines are inside
        // the threshold.
        weapon.aimVariation = aimReset;
        weapon.canShoot = false;
        pressOn = false;
        lineL.SetActive(false);
        lineR.SetActive(false);
        lineRendererR.colorGradient = colorRed;
        lineRendererL.colorGradient = colorRed;
        valorPositionLeft = valorPosition;
        valorPositionRight = -valorPosition;
        lineLeft.localRotation = Quaternion.Euler(0f, valorPositionLeft, 0f);
        lineRight.localRotation = Quaternion.Euler(0f, valorPositionRight, 0f);
        // Damage returns to a tenth one second later rather than at once. If aim starts again
        // within that second, the drop still lands mid-aim.
        StartCoroutine(IEResetDamage());
    }

    IEnumerator IEResetDamage()
    {
        yield return new WaitForSeconds(1);
        weapon.rifleDamage = weapon.weaponData.Damage / 10;
    }
}

/*
 * Groups front and back particle systems and plays them by mode. Mode 1 stops the front systems
 * and plays the back ones, mode 2 plays both, and any other mode leaves them unchanged. The active
 * flag records whether Play has been called since the last Stop, so SetMode applies a new mode at
 * once only while active and otherwise just stores it for the next Play. Stop clears the flag and
 * stops every system.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ParticlePack : MonoBehaviour {
    public bool active;
    public int mode;
    public List<ParticleSystem> arrayParticlesFront;
    public List<ParticleSystem> arrayParticlesBack;

    public void Play() {
        active = true;
        if (mode == 1) {
            for (int i = 0; i < arrayParticlesFront.Count; i++) {
                arrayParticlesFront[i].Stop();
            }
            for (int j = 0; j < arrayParticlesBack.Count; j++) {
                arrayParticlesBack[j].Play();
            }
        } else {
            // Modes other than 1 and 2 change no system, although active has already been set to
            // true.
            if (mode != 2) {
                return;
            }
            for (int k = 0; k < arrayParticlesFront.Count; k++) {
                arrayParticlesFront[k].Play();
            }
            for (int l = 0; l < arrayParticlesBack.Count; l++) {
                arrayParticlesBack[l].Play();
            }
        }
    }

    public void SetMode(int mode) {
        this.mode = mode;
        // While inactive, the new mode is only stored, and the next Play applies it.
        if (active) {
            if (this.mode == 1) {
                for (int i = 0; i < arrayParticlesFront.Count; i++) {
                    arrayParticlesFront[i].Stop();
                }
                for (int j = 0; j < arrayParticlesBack.Count; j++) {
                    arrayParticlesBack[j].Play();
                }
            } else {
                if (this.mode != 2) {
                    return;
                }
                for (int k = 0; k < arrayParticlesFront.Count; k++) {
                    arrayParticlesFront[k].Play();
                }
                for (int l = 0; l < arrayParticlesBack.Count; l++) {
                    arrayParticlesBack[l].Play();
                }
            }
        } else {
            
        }
    }
    
    public void Stop() {
        active = false;
        for (int i = 0; i < arrayParticlesFront.Count; i++) {
            arrayParticlesFront[i].Stop();
        }
        for (int j = 0; j < arrayParticlesBack.Count; j++) {
            arrayParticlesBack[j].Stop();
        }
    }
}

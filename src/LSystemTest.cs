/*
 * Builds two L-system strings once at start and traces them every frame as debug lines, turtle
 * style. The Koch curve is five rewrites of F and the plant is six rewrites of X. F draws a step
 * and + and - turn. In the plant, brackets push and pop position and rotation on two parallel
 * stacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class LSystemTest : MonoBehaviour {

    LSystem Kochcurve_ = new LSystem();

    LSystem Plant_ = new LSystem();

    public LSystemTest() {
    

    }


    void KochCurveFunc(List<char> dst, char character)  {

        if(character == 'F') {

            // Each F yields five F's, so five passes turn one F into 3125 draw steps.
            dst.AddRange("F+F-F-F+F");
        } else {

            dst.Add( character );
        }
    }

    void PlantFunc(List<char> dst, char character)  {

        if(character == 'X') {

            dst.AddRange("F-[[X]+X]+F[+FX]-X");
        } else if(character == 'F') {

            dst.AddRange("FF");
        } else {

            dst.Add( character );
        }
    }


	// Use this for initialization
	void Start () {
	
        List<char> initialState = new List<char>();

        initialState.AddRange("F");

        Kochcurve_.calc( 5, initialState, KochCurveFunc);

        // Reusing the list is possible because calc with n above zero builds new lists and keeps
        // no reference to it.
        initialState.Clear();

        initialState.AddRange("X");

        Plant_.calc( 6, initialState, PlantFunc);
	}

    List<Vector3> positionStack_ = new List<Vector3>();

    List<Quaternion> rotationStack_ = new List<Quaternion>();


	// Update is called once per frame
	void Update () {


        Vector3 position = Vector3.zero;

        Vector3 vector = Vector3.right;

        // Turns are quarter turns about z: + maps right to up and - maps right to down, so the
        // curve stays in the xy plane.
        Quaternion rotation0 = Quaternion.Euler( 0, 0, 90);
        Quaternion rotation1 = Quaternion.Euler( 0, 0,-90);

        foreach( char c in Kochcurve_.Sequence) {

            if(c == 'F') {

                Debug.DrawLine( position, position + vector);

                position += vector;

            } else if(c == '-') {
                vector = rotation1 * vector;

            } else if(c == '+') {
                vector = rotation0 * vector;

            }
        }
            
        positionStack_.Clear();
        rotationStack_.Clear();

        position = Vector3.zero;

        vector = Vector3.up;

        Quaternion rotation = Quaternion.identity;

        foreach( char c in Plant_.Sequence) {

            if(c == 'F') {

                // vector stays up; the accumulated rotation alone orients each unit step.
                Vector3 newposition = rotation * vector + position;

                Debug.DrawLine( position, newposition);

                position = newposition;


            } else if(c == 'X') {

            } else if(c == '-') {
                rotation = Quaternion.Euler( 0, 0, 25) * rotation;

            } else if(c == '+') {
                rotation = Quaternion.Euler( 0, 0,-25) * rotation;

            } else if(c == '[') {
                // Positions and rotations are pushed in step so ] can restore both from the same
                // last index.
                positionStack_.Add( new Vector3( position.x, position.y, position.z ) );
                rotationStack_.Add( new Quaternion( rotation.x, rotation.y, rotation.z,  rotation.w) );

            } else if(c == ']') {
                int lastIndex = positionStack_.Count - 1 ;

                position = positionStack_[lastIndex];
                rotation = rotationStack_[lastIndex];

                positionStack_.RemoveAt(lastIndex);
                rotationStack_.RemoveAt(lastIndex);

            }
        }
	}
}

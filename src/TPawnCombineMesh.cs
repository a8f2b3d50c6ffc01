/*
 * Merges the meshes of the unfinished pawns of still-playing players into one vertex-tinted mesh
 * on this object, and hides those pawns' own models while it is shown. The mesh is rebuilt on
 * enable, at each turn end, and when a pawn is selected, leaving the selected pawn out so its own
 * model shows. Disabling shows every pawn model again and destroys the combined mesh.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class TPawnCombineMesh : TBehaviour
{

    MeshFilter meshFilter;

    void Awake()
    {
        meshFilter = GetComponent<MeshFilter>();
    }

    void OnEnable()
    {
        TGame.OnPawnSelected += OnPawnSelected;
        TGame.OnTurnEnd += OnTurnEnd;
        CombinePawns(new List<Pawn>());
    }

    void OnDisable()
    {
        ResetPawns();
        TGame.OnPawnSelected -= OnPawnSelected;
        TGame.OnTurnEnd -= OnTurnEnd;
    }

    /// <summary>
    /// Shows the models of every player's pawns, finished players included, and destroys the
    /// current combined mesh.
    /// </summary>
    public void ResetPawns()
    {
        foreach (TPlayer player in Game.Players)
        {
            foreach (Pawn pawn in player.Pawns)
            {
                pawn.Model.SetActive(true);
            }
        }
        if (meshFilter != null)
        {
            if (meshFilter.sharedMesh != null)
            {
				Destroy(meshFilter.sharedMesh);
            }
            meshFilter.sharedMesh = null;
        }
    }

    public void CombinePawns(List<Pawn> ignorePawns)
    {
        // Resetting first brings back pawns hidden by the previous combine before the new set is
        // chosen.
        ResetPawns();
        List<MeshFilter> meshFilters=new List<MeshFilter>();
        // colors runs parallel to meshFilters, one tint per mesh at the same index.
        List<Color> colors = new List<Color>();
        foreach (TPlayer player in Game.PlayingPlayers)
        {
            foreach (Pawn pawn in player.Pawns)
            {
                // Completed pawns, ignored pawns and pawns of players no longer in PlayingPlayers
                // keep their own visible models.
                if (!pawn.IsCompleted && !ignorePawns.Contains(pawn))
                {
					meshFilters.Add(pawn.Model.GetComponent<MeshFilter>());
					colors.Add(pawn.Tints[pawn.ShadingIndex]);
					pawn.Model.SetActive(false);
                }
            }
        }
        Mesh mesh = MeshCombiner.CombineMeshes(meshFilters, colors);
        if (meshFilter != null)
        {
            if (meshFilter.sharedMesh != null)
            {
                Destroy(meshFilter.sharedMesh);
            }
            meshFilter.sharedMesh = mesh;
        }
    }

    public void OnPawnSelected(Pawn pawn)
    {
        List<Pawn> ignorePawns = new List<Pawn>();
        ignorePawns.Add(pawn);
        CombinePawns(ignorePawns);
    }

    public void OnTurnEnd()
    {
        CombinePawns(new List<Pawn>());
    }
}

/*
 * Builds an endless road ahead of a car and removes it behind the car. InitRoad lays the first
 * piece, the starting flag and a row of trees. After that, each frame, Update asks GenNext to add
 * a piece once the car nears the current end, and asks CleanBack to drop old pieces. Each piece is
 * meshed by RoadPiece inside AsyncGenNext, which also pushes the piece's centre-line points into
 * PathPoints; AutoMoveInPath uses those points to steer the car in auto mode. currentPos,
 * currentForward and currentWidth carry the end of the last piece, so the next piece joins it.
 */
using Script.App.Src.System;
using UnityEngine;
using Kit.View;
using System.Collections.Generic;
using App.Src.Road;
using System.Collections;
using DG.Tweening;
using Kit;

public class RoadManager : XBehaviour {

    /// <summary>
    /// Live pieces in creation order, so the oldest piece is at the front where CleanBack looks.
    /// </summary>
    private Queue<RoadPiece> roads = new Queue<RoadPiece>();
    /// <summary>
    /// End position, direction and half-width of the last generated piece; the next piece starts
    /// from these.
    /// </summary>
    private Vector2 currentPos;
    private Vector2 currentForward;
    private float currentWidth;
    private RoadGen roadGen;
    private TreeGen treeGen;
    private CoinGen coinGen;
    private BlockGen blockGen;
    private GameObject roadContainer;
    private Transform carObject;
    private Material material;
    /// <summary>
    /// Centre-line points of every piece in build order; InitRoad and AutoMoveInPath dequeue them
    /// as steering targets.
    /// </summary>
    private Queue<Vector2> PathPoints = new Queue<Vector2>();
    /// <summary>
    /// Distance counter: set to 30 in InitRoad and raised by 5 per piece; passed to the monitor's
    /// mileage checks and to the block generator.
    /// </summary>
    private long RoadLenghtCount;
    public Vector2 NextPoint;
    private bool isAuto;

    [Inject]
    public DriverMonitor Monitor {
        get; set;
    }

    /// <summary>
    /// Destroys each piece's object, taking its child trees, coins, blocks and edge walls with it,
    /// and empties both queues; the cursor fields and generators are only rebuilt by the next
    /// InitRoad.
    /// </summary>
    public override void XReset() {
        base.XReset();
        foreach (var road in roads) {
            Destroy(road.RoadOject);
        }
        roads.Clear();
        PathPoints.Clear();
    }

    protected override void Start() {
        Root().Inject(this);
    }

    public void SetMaterial(Material material) {
        this.material = material;
    }

    public void BindCar(Transform car) {
        carObject = car;
    }

    /// <summary>
    /// The container is created once and kept across resets; pieces and the flag are parented to
    /// it.
    /// </summary>
    protected new void Awake() {
        base.Awake();
        if (roadContainer == null) {
            roadContainer = new GameObject();
            roadContainer.name = "Roads";
        }
    }

    /// <summary>
    /// Requires BindCar first, because it reads the car's position to pick the first target. The
    /// first piece runs from 10 units below beginPos to the generator's first point, which is
    /// seeded 30 units above beginPos, in 8 segments.
    /// </summary>
    public void InitRoad(Vector2 beginPos, Vector2 forward, float width) {
        //Flag
        GenFlag(new Vector3(0, 0, -0.1f));

        currentPos = beginPos - new Vector2(0, 10f);
        currentForward = forward;
        currentWidth = width;

        // Trees start 3 units into the first piece and step 5 units up 8 times, covering y from -7
        // to +28 relative to beginPos, with the given points one width either side of centre.
        var nextPos = currentPos + new Vector2(0, 3f);
        roadGen = new RoadGen();
        RoadLenghtCount = 30;
        roadGen.Init(beginPos + new Vector2(0, RoadLenghtCount), forward, width);
        // StartCoroutine runs AsyncGenNext up to its first yield at once, so the piece is meshed
        // and its path points are queued before this returns; the Dequeue below relies on that.
        var roadPiece = GenNext(roadGen.NextPos, roadGen.NextForwardVec, roadGen.NextWidth, 8, true);

        treeGen = new TreeGen();
        for (int i = 0; i < 8; i++) {
            treeGen.GenNextTree(nextPos - new Vector2(width, 0), nextPos + new Vector2(width, 0), RoadGen.Forward.UP);
            GenTree(roadPiece.RoadOject);
            nextPos += new Vector2(0, 5);
        }

        coinGen = new CoinGen();

        // Skips path points at or behind the car; Dequeue throws if the queue empties before a
        // point ahead of the car is found.
        NextPoint = PathPoints.Dequeue();
        while (NextPoint.y <= carObject.position.y) {
            NextPoint = PathPoints.Dequeue();
        }

        blockGen = new BlockGen();
    }

    /// <summary>
    /// Places the tree that treeGen computed last, as a child of the given piece so it goes with
    /// it; call right after GenNextTree.
    /// </summary>
    private void GenTree(GameObject parent){
        var tree = treeGen.TreeRes.newOne();
        tree.transform.SetParent(parent.transform);
        tree.transform.position = treeGen.Pos;
        tree.transform.localRotation = Quaternion.Euler(0, 0, treeGen.Rotate);

    }

    public void StartAuto(){
        isAuto = true;
        StartCoroutine(AutoMoveInPath());
    }

    /// <summary>
    /// Every 0.1 s, turns the car's first two children toward NextPoint, tweens the car there over
    /// the same 0.1 s, then takes the next path point. Atan2(x, y) is the heading clockwise from
    /// +y, and a rotation about Vector3.back turns clockwise, so direction (1,1) gives 45° and
    /// faces up-right.
    /// </summary>
    IEnumerator AutoMoveInPath(){
        while(isAuto){
            var pos = new Vector3(NextPoint.x, NextPoint.y, carObject.position.z);

            var direction = pos - carObject.position;
            var angle = Mathf.Atan2(direction.x,direction.y) * Mathf.Rad2Deg;
            carObject.GetChild(0).rotation = Quaternion.AngleAxis (angle, Vector3.back);
            carObject.GetChild(1).rotation = Quaternion.AngleAxis (angle, Vector3.back);

            carObject.DOMove(pos, 0.1f);

            NextPoint = PathPoints.Dequeue();
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Adds at most one piece per call, and only once the car is within 15 units of the last
    /// piece's end. At a mileage point the call goes to GenPointRoad instead. Otherwise one
    /// generator piece is built; it may get a block, gets a tree, and gets coins only when no block
    /// was placed.
    /// </summary>
    private void GenNext(Vector3 carPos) {
        if (carPos.y > currentPos.y - 15) {
            if(Monitor.HasMileagePoint(RoadLenghtCount)){
                GenPointRoad();
                return;
            }
            var from = currentPos;
            roadGen.GenRoad(false);
            // A piece gets the forward material only when the generator produced a single segment.
            var roadPiece = GenNext(roadGen.NextPos, roadGen.NextForwardVec, roadGen.NextWidth, roadGen.Count, roadGen.Count == 1);
            blockGen.GenBlock(roadPiece, roadGen.Change,RoadLenghtCount);
            GenRoadBlock(roadPiece.RoadOject);
            // Raised after GenBlock, so the block generator sees the distance at the piece's
            // start.
            RoadLenghtCount += 5;

            treeGen.GenNextTree(roadPiece.MidPosLeft, roadPiece.MidPosRight, roadGen.Change);
            GenTree(roadPiece.RoadOject);

            if (blockGen.HasGen) {
                return;
            }

            coinGen.GenCoin(from, roadGen.NextPos, (roadPiece.MidPosLeft + roadPiece.MidPosRight) / 2, roadGen.Change, false, roadGen.NextWidth);
            GenCoin(roadPiece.RoadOject);
        }
    }

    /// <summary>
    /// Does nothing unless the last GenBlock chose to place a block; z -0.1 puts the block between
    /// the road at 0 and the coins at -0.2.
    /// </summary>
    private void GenRoadBlock(GameObject parent){

        if (!blockGen.HasGen) {
            return;
        }
        var block = blockGen.blockRes.newOne();
        block.transform.SetParent(parent.transform);
        block.transform.position = new Vector3(blockGen.pos.x,blockGen.pos .y, -0.1f);
        block.transform.localRotation = Quaternion.Euler(0, 0, blockGen.Rotate);
    }

    /// <summary>
    /// Builds three pieces that step the half-width linearly to the monitor's target, e.g. from 4
    /// to 7 gives 5, 6 and 7, so the last piece ends exactly on the target. These pieces get trees
    /// and coins, with the coin flag set, but never blocks.
    /// </summary>
    private void GenPointRoad() {
        float width = Monitor.GetRoadWdith(RoadLenghtCount);
        var count = 3;
        var tmp = (width - currentWidth) / count;
        width = currentWidth + tmp;
        for (var i = 0; i < count; i++) {
            var from = currentPos;
            roadGen.GenRoad(true);
            // Overrides the generator's width with this step's value; the piece's start width is
            // currentWidth, the previous step's end.
            roadGen.NextWidth = width;
            var roadPiece = GenNext(roadGen.NextPos, roadGen.NextForwardVec, roadGen.NextWidth, roadGen.Count, roadGen.Count == 1);
            RoadLenghtCount += 5;
            treeGen.GenNextTree(roadPiece.MidPosLeft, roadPiece.MidPosRight, roadGen.Change);
            GenTree(roadPiece.RoadOject);
            coinGen.GenCoin(from, roadGen.NextPos, (roadPiece.MidPosLeft + roadPiece.MidPosRight) / 2, roadGen.Change, true,width);
            GenCoin(roadPiece.RoadOject);
            width += tmp;
        }
    }

    /// <summary>
    /// Spawns a coin at each position coinGen last produced, as a child of the piece, so CleanBack
    /// also removes uncollected coins.
    /// </summary>
    private void GenCoin(GameObject parent) {
        foreach (var pos in coinGen.CoinPos) {
            var coin = App.Src.Res.RoadCoin.newOne();
            coin.transform.SetParent(parent.transform);
            coin.transform.position = new Vector3(pos.x, pos.y, -0.2f);
            var handler = coin.GetComponent<TriggerEventDispatcher>();
            // On touch: count the coin, play the sound, float it 8 units up while fading over 1 s,
            // and disable the collider at once so it cannot be counted again before it is
            // destroyed 1 s later.
            handler.OnEnter += (target) => {
                Monitor.AddCoin(1);
                Singleton<AudioManager>.Instance.PlaySound(App.Src.Res.AudioGetCoin, null);
                coin.transform.DOMoveY(coin.transform.position.y + 8, 1);
                coin.GetComponent<SpriteRenderer>().DOFade(0.1f, 1);
                coin.GetComponent<BoxCollider>().enabled = false;
                GetView().AsyncRun(() => {
                    Destroy(coin);
                }, 1);
            };

        }
    }


    /// <summary>
    /// The flag hangs off the container rather than a piece, so XReset and CleanBack leave it;
    /// after a touch it widens and fades, then removes itself 0.5 s later.
    /// </summary>
    private void GenFlag(Vector3 pos) {
        var flag = App.Src.Res.RoadFlag.newOne();
        flag.transform.SetParent(roadContainer.transform);
        flag.transform.position = pos;
        var handler = flag.GetComponent<TriggerEventDispatcher>();
        handler.OnEnter += (target) => {
            flag.transform.DOScaleX(4, 0.5f);
            flag.GetComponent<SpriteRenderer>().DOFade(0.1f, 0.5f);
            flag.GetComponent<BoxCollider>().enabled = false;
            GetView().AsyncRun(() => {
                Destroy(flag);
            }, 0.5f);
        };

    }

    /// <summary>
    /// Needs BindCar and InitRoad first, since it reads the car, the generators and the front of
    /// roads. Pieces whose end lies more than 25 units below the car are removed, one per frame.
    /// </summary>
    private void Update() {
        var carPos = carObject.position;
        GenNext(carPos);
        CleanBack(carPos.y - 25);
    }

    /// <summary>
    /// asynx build mesh collider
    /// </summary>
    IEnumerator AsyncGenNext(RoadPiece piece) {
        // Fills RoadMesh, both edge-wall meshes and RoadPath from the piece's begin and end state.
        piece.GenerateRoad();
        piece.RoadMesh.name = "road mesh";
        foreach (var pos in piece.RoadPath) {
            PathPoints.Enqueue(pos);
        }
        var obj = piece.RoadOject;
        obj.GetComponent<MeshFilter>().mesh = piece.RoadMesh;
        // The forward material goes only to single-segment pieces; see the IsForward argument in
        // GenNext.
        if (piece.IsForward) {
            obj.GetComponent<Renderer>().material = Singleton<Game>.Instance.RoadMaterialForward;
        } else {
            obj.GetComponent<Renderer>().material = Singleton<Game>.Instance.RoadMaterial;
        }
        // Each edge wall gets its own child object tagged RoadEdge, so it is destroyed together
        // with the piece.
        var Left = new GameObject("Left Mesh", typeof(MeshRenderer), typeof(MeshFilter), typeof(MeshCollider));
        Left.tag = App.Src.Tags.RoadEdge;
        piece.ColiderLeft.name = "Left";
        Left.transform.SetParent(obj.transform);
        Left.GetComponent<MeshCollider>().sharedMesh = piece.ColiderLeft;
        var Right = new GameObject("Right Mesh", typeof(MeshRenderer), typeof(MeshFilter), typeof(MeshCollider));
        Right.tag = App.Src.Tags.RoadEdge;
        piece.ColiderRight.name = "Right";
        Right.transform.SetParent(obj.transform);
        Right.GetComponent<MeshCollider>().sharedMesh = piece.ColiderRight;
        // Pieces are enqueued only after meshing, in build order, which CleanBack depends on.
        roads.Enqueue(piece);
        yield return null;
    }

    /// <summary>
    /// Gen new piece
    /// </summary>
    RoadPiece GenNext(Vector2 pos, Vector2 forward, float width, int count, bool isForward) {
        // The piece starts at the previous piece's end state, then the cursor moves to this
        // piece's end; this keeps consecutive pieces joined.
        RoadPiece piece = new RoadPiece();
        piece.BeginForward = currentForward;
        piece.BeginPos = currentPos;
        piece.BeginWidth = currentWidth;
        piece.MeshCount = count;
        piece.EndForward = forward;
        piece.EndPos = pos;
        piece.EndWidth = width;
        piece.IsForward = isForward;
        currentPos = pos;
        currentForward = forward;
        currentWidth = width;

        var road = new GameObject("Road Piece", typeof(MeshRenderer), typeof(MeshFilter));
        piece.RoadOject = road;
        road.transform.SetParent(roadContainer.transform);
        StartCoroutine(AsyncGenNext(piece));
        return piece;
    }

    /// <summary>
    /// clean mesh to get ready for next generation
    /// </summary>
    void CleanBack(float pos) {
        // Peek throws on an empty queue. Only the oldest piece is checked, so at most one piece is
        // destroyed per frame.
        RoadPiece backOne = roads.Peek();
        if (backOne.EndPos.y < pos) {
            roads.Dequeue();
            Destroy(backOne.RoadOject);
        }
    }
}

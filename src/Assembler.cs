/*
 * Builds a 2D car from three body parts (rear, middle, front) and a pair of wheels, snapping parts
 * together through their Connectable anchors and painting everything with one material. SetPart
 * and Randomize get new GameObjects from a factory delegate, destroy the old ones, optionally fill
 * decoration slots, then always run Reassemble and SprayPaintId so layout and paint match the new
 * set. Reassemble pins the middle part at the origin and places the other objects relative to it,
 * passing the wheel positions to the CarControl joints.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarPart : MonoBehaviour {
    public int armor;
    public int flip;
    public int speed;

    public Rarity rarity;
}


public class Assembler : MonoBehaviour {
	/// <summary>
	/// Filled by Start from the parent hierarchy; Reassemble reads its driver and wheel joints.
	/// </summary>
	public CarControl car;
	public Transform wheelsParent;
	public GameObject rearPart, middlePart, frontPart, frontWheel, rearWheel;

	/// <summary>
	/// Remembered so SetPart can put the same paint on newly created parts after each swap.
	/// </summary>
	private string currentPaintId;
	private Connectable previousCarConnectable;
	
	void Start() {
		car = GetComponentInParent<CarControl>();
	}

	/// <summary>
	/// The middle part is handled first because the rear and front offsets come from its anchors,
	/// and the wheel loops depend on the rear and front positions set in this first loop.
	/// </summary>
	void Reassemble() {
		middlePart.transform.localPosition = Vector2.zero;

		bool driverSeatFound = false;

		foreach (var c in middlePart.GetComponents<Connectable>()) {
			switch (c.type) {
				case ConnectableType.LeftChassis:
					Connectable connectedRearPos = GetConnectableOfType(c.type, rearPart);

					// Offsets the rear part so its LeftChassis anchor lands on the middle's: a
					// middle anchor of (-1, 0) and a rear anchor of (0.5, 0) give a rear position
					// of (-1.5, 0). The rear part is expected to carry a LeftChassis connectable.
					rearPart.transform.localPosition = c.anchor - connectedRearPos.anchor;
					break;
				case ConnectableType.RightChassis:
					var connectedFrontPos = GetConnectableOfType(c.type, frontPart);

					frontPart.transform.localPosition = c.anchor - connectedFrontPos.anchor;
					break;
				case ConnectableType.Wheel:
					
					break;
				case ConnectableType.Decoration:
					// Re-seats whatever is attached to this slot; empty slots are skipped by the
					// null check in ConnectConnectable.
					ConnectConnectable(c.connectedTo, c);
					break;
				case ConnectableType.DriverSeat:
					driverSeatFound = true;

					car.driver.transform.localPosition = c.anchor;
					break;
			}
		}

		// If the middle part has no driver seat, the driver sits at its origin.
		if (!driverSeatFound) {
			car.driver.transform.localPosition = Vector2.zero;
		}


		foreach (var c in rearPart.GetComponents<Connectable>()) {
			switch (c.type) {
				case ConnectableType.LeftChassis:
					break;
				case ConnectableType.RightChassis:
					break;
				case ConnectableType.Wheel:
					// The part's local wheel anchor plus the part's offset gives the anchor in
					// assembler space: anchor (0.2, -0.3) on a rear part at (-1.5, 0) gives (-1.3,
					// -0.3). The wheel object is moved to the same point.
					car.backWheelJoint.anchor = c.anchor + (Vector2) rearPart.transform.localPosition;

					rearWheel.transform.localPosition = car.backWheelJoint.anchor;

					car.SetRearWheel(rearWheel);
					break;
				case ConnectableType.Decoration:
					ConnectConnectable(c.connectedTo, c);
					break;
			}
		}

		foreach (var c in frontPart.GetComponents<Connectable>()) {
			switch (c.type) {
				case ConnectableType.LeftChassis:
					break;
				case ConnectableType.RightChassis:
					break;
				case ConnectableType.Wheel:
					car.frontWheelJoint.anchor = c.anchor + (Vector2) frontPart.transform.localPosition;

					frontWheel.transform.localPosition = car.frontWheelJoint.anchor;

					car.SetFrontWheel(frontWheel);
					break;
				case ConnectableType.Decoration:
                	ConnectConnectable(c.connectedTo, c);
					break;
			}
		}
	}

	/// <summary>
	/// SetPart calls this twice for wheels, so it must return a new object on each call.
	/// </summary>
	public delegate GameObject PartGenerateBlock();

	public void Randomize(System.Random random, bool sort) {
		// All indices are drawn before any part is built, so the lambdas capture fixed choices
		// from the supplied generator.
		var randomBack = random.Next(0, Parts.Back.AllUnlockables.Length);
		var randomFront = random.Next(0, Parts.Front.AllUnlockables.Length);
		var randomMiddle = random.Next(0, Parts.Middle.AllUnlockables.Length);


		var paint = Parts.Paint.AllUnlockables[random.Next(0, Parts.Paint.AllUnlockables.Length - 1)];

		// Set first so that each SetPart below, which repaints with currentPaintId, gives the new
		// parts this paint.
		SprayPaintId(paint.id);

		SetPart(PartType.Back, () => {
			return Instantiate(Resources.Load<GameObject>(Parts.Back.AllUnlockables[randomBack].prefabPath));
		}, fillConnectablesRandom: true);

		SetPart(PartType.Front, () => {
			return Instantiate(Resources.Load<GameObject>(Parts.Front.AllUnlockables[randomFront].prefabPath));
		}, fillConnectablesRandom: true);

		SetPart(PartType.Middle, () => {
			return Instantiate(Resources.Load<GameObject>(Parts.Middle.AllUnlockables[randomMiddle].prefabPath));
		}, fillConnectablesRandom: true);
		
		int randomWheel = random.Next(0, Parts.Wheel.AllUnlockables.Length);

		SetPart(PartType.Wheel, () => {
			return Instantiate<GameObject>(Resources.Load<GameObject>(Parts.Wheel.AllUnlockables[randomWheel].prefabPath));
		}, fillConnectablesRandom: true);

		if (sort) {
			car.Sort();
		}
	}

	public void SprayPaintId(string id) {
		currentPaintId = id;

		Material paintMaterial = Resources.Load<Material>(Unlocked.UnlockedPartForId(PartType.Paint, currentPaintId).partData.imagePath);

		rearPart.GetComponent<SpriteRenderer>().sharedMaterial = paintMaterial;
		middlePart.GetComponent<SpriteRenderer>().sharedMaterial = paintMaterial;
		frontPart.GetComponent<SpriteRenderer>().sharedMaterial = paintMaterial;

		// Wheels paint every renderer in their hierarchy because SetPart removes each wheel
		// instance's root renderer.
		foreach (SpriteRenderer spriteRenderer in frontWheel.GetComponentsInChildren<SpriteRenderer>()) {
				spriteRenderer.sharedMaterial = paintMaterial;
		}
		foreach (SpriteRenderer spriteRenderer in rearWheel.GetComponentsInChildren<SpriteRenderer>()) {
				spriteRenderer.sharedMaterial = paintMaterial;
		}
	}

	public void SetPart(PartType type, PartGenerateBlock block, bool fillConnectablesRandom = false, PartPathData decoration = null) {
		if (type == PartType.Back || type == PartType.Middle || type == PartType.Front) {
			var newPartGo = block();

			newPartGo.name = newPartGo.name.Replace("(Clone)", " " + type.ToString());

			newPartGo.transform.SetParent(transform);
			newPartGo.transform.localRotation = Quaternion.identity;

			switch (type) {
				case PartType.Back:
					// The old part goes at once rather than at the end of the frame, along with
					// the decorations parented under it.
					DestroyImmediate(rearPart);
					rearPart = newPartGo;
					break;
				case PartType.Middle:
					DestroyImmediate(middlePart);
					middlePart = newPartGo;
					break;
				case PartType.Front:
					DestroyImmediate(frontPart);
					frontPart = newPartGo;
					break;
			}

			// Random filling takes precedence over a given decoration. Each Decoration slot on the
			// new part gets its own newly spawned object.
			if (fillConnectablesRandom || decoration != null) {
				foreach (var c in GetConnectablesOfType(ConnectableType.Decoration, newPartGo)) {
					if (fillConnectablesRandom) {

						GameObject realPartResourceToSpawn = Instantiate<GameObject>(Resources.Load<GameObject>(Parts.Decoration.All[UnityEngine.Random.Range(0, Parts.Decoration.All.Length)].prefabPath));

						ConnectConnectable(realPartResourceToSpawn.GetComponent<Connectable>(), c);
					}
					else {
						GameObject realPartResourceToSpawn = Instantiate<GameObject>(Resources.Load<GameObject>(decoration.prefabPath));

						ConnectConnectable(realPartResourceToSpawn.GetComponent<Connectable>(), c);
					}
				}
			}
		}


		// Two separate instances come from the factory. Each loses its root SpriteRenderer and is
		// parented under wheelsParent keeping its local values; Reassemble sets the positions
		// later.
		if (type == PartType.Wheel) {
			DestroyImmediate(rearWheel);
			DestroyImmediate(frontWheel);
			var rearWheelTr = block();
			DestroyImmediate(rearWheelTr.GetComponent<SpriteRenderer>());
			rearWheelTr.transform.SetParent(wheelsParent, false);
			rearWheel = rearWheelTr;

			var frontWheelTr = block();
			DestroyImmediate(frontWheelTr.GetComponent<SpriteRenderer>());
			frontWheelTr.transform.SetParent(wheelsParent, false);
			frontWheel = frontWheelTr;
		}

		// Runs for every type, including types that spawn nothing, so layout and paint match the
		// current parts.
		Reassemble();

		SprayPaintId(currentPaintId);

	}

	/// <summary>
	/// Parents the connectable under the car slot and offsets it so both anchors coincide: a slot
	/// anchor of (1, 2) and a connectable anchor of (0.5, 0) place it at (0.5, 2).
	/// </summary>
	private void ConnectConnectable(Connectable connectable, Connectable carConnectable) {
		if (connectable == null || carConnectable == null) return;

		connectable.transform.SetParent(carConnectable.transform);

		connectable.transform.localPosition = carConnectable.anchor - connectable.anchor;
		connectable.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Returns the first match in GetComponents order, or null.
	/// </summary>
	private Connectable GetConnectableOfType(ConnectableType type, GameObject go) {
		var connectables = go.GetComponents<Connectable>();

		foreach (var connectable in connectables) {
			if (connectable.type == type) return connectable;
		}

		return null;
	}

	/// <summary>
	/// Returns an empty array when nothing matches, which makes the decoration loop in SetPart do
	/// nothing.
	/// </summary>
	private Connectable[] GetConnectablesOfType(ConnectableType type, GameObject go) {
		var connectables = go.GetComponents<Connectable>();
		var _connectables = new List<Connectable>();

		foreach (var connectable in connectables) {
			if (connectable.type == type) _connectables.Add(connectable);
		}

		return _connectables.ToArray();
	}
}

using UnityEngine;

// An entity with weak points and mob parts: EntityController's default reactions
public class MobController : EntityController {
}
